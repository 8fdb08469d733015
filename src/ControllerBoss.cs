/*
 * Runs boss encounters from a single controller object that is created on first use. Boss levels
 * come from level numbers and GameData settings. SummonBoss shuts down the wave level, picks a
 * boss type, creates the portal and hooks its events. The portal's spawn start calls StartSpawn,
 * which creates the boss. Update counts the boss timer down and asks the portal to despawn when
 * time runs out. Despawn start calls DismissBoss, despawn end calls DismissBossEnd, and a boss
 * kill arrives through the static event hooked in Start. The static properties all read state from
 * that one instance.
 */
using UnityEngine;
using LitJson;
using MirevexEngine.BaaS;

public class ControllerBoss : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "ControllerBoss - ";

    private const string NAME_GAME_OBJECT = "ControllerBoss";
    private const string NAME_GO_BOSSPORTAL = "BossPortal";

    private static ControllerBoss _instance;
    public static ControllerBoss _pInstance
    {
        get
        {
            // Unity's null comparison also treats a destroyed instance as null, so the getter then
            // builds a new one. This means the _pInstance null checks further down never see null.
            if (_instance == null)
            {
                GameObject go = new GameObject(NAME_GAME_OBJECT);
                go.transform.position = Vector3.zero;
                _instance = go.AddComponent<ControllerBoss>();
            }
            return _instance;
        }
    }

    public static bool _pIsBossLevel { get { return _pInstance.IsBossLevel(ControllerLevel._pLevelCurrent); } }
    public static bool _pIsNextLevelBossLevel { get { return _pInstance.IsBossLevel(ControllerLevel._pLevelCurrent + 1); } }

    /// <summary>
    /// _portal is never cleared here, so a summon stays blocked until the portal's Unity object is
    /// destroyed and compares equal to null.
    /// </summary>
    public static bool _pCanBossBeSummmoned
    {
        get
        {
            if (!_pBossesInUse) { return false; }
            if (ControllerWaves._pInstance == null) { return false; }
            if (_pInstance._portal != null) { return false; }
            return _pIsBossLevel && !_pIsBossActive && ControllerWaves._pInstance._pLevelActive && _pInstance._timerBossDelay <= 0;
        }
    }
    /// <summary>
    /// OnBossKilled and DismissBoss set _timerBoss to 0, which makes this false at once even while
    /// the actor is still in play.
    /// </summary>
    public static bool _pIsBossActive
    {
        get
        {
            if (!_pBossesInUse) { return false; }
            
            if (_pBossActor == null) { return false; }
            if (_pInstance._portal != null && _pInstance._portal._pBossLeaving) { return false; }
            return _pInstance._timerBoss > 0 && _pBossActor._pIsInPlay;
        }
    }
    public static float _pBossHealthNormalised
    {
        get
        {
            if (!_pIsBossActive) { return 1.0f; }
            if (_pInstance._boss == null) { return 1.0f; }
            return _pInstance._boss._pHealthNormalised;
        }
    }
    public static float _pBossTimerNormalised
    {
        get
        {
            if (!_pIsBossActive) { return 0.0f; }
            // Remaining time multiplied by the cached inverse: with a 60 s duration, 15 s left
            // gives 0.25. If the duration was not positive, the inverse stays 0 and this returns
            // 0.
            return Mathf.Clamp01(_pInstance._timerBoss * _pInstance._timeBossActiveInv);
        }
    }
    public static ActorLogicEnemy _pBossActor { get { return _pInstance._boss; } }

    private static bool _pBossesInUse
    {
        get
        {
            if (GameData._pInstance == null) { return false; }
            return GameData._pInstance._bossesInUse;
        }
    }

    public static string _pBossName
    {
        get
        {
            if (_pInstance == null || GameData._pInstance == null) { return string.Empty; }
            // Boss lookups here pass true, while SpawnBush passes false for ordinary enemies.
            return GameData._pInstance.GetEnemyDisplayName(_pInstance._bossIndex, true);
        }
    }

    public static bool _pShowLevel { get { if (_pInstance == null) { return false; } return _pInstance._showLevel; } set { if (_pInstance == null) { return; } _pInstance._showLevel = value; } }
	public static bool _pIsBossSummoned { get { return _instance._isBossSummoned; } }
	
	/// <summary>
	/// Counts down the boss's remaining time. The full duration is _timeBossActive and its
	/// reciprocal is cached in _timeBossActiveInv.
	/// </summary>
	private float _timerBoss;
    /// <summary>
    /// Cool-down before _pCanBossBeSummmoned allows another summon. DismissBoss sets it.
    /// </summary>
    private float _timerBossDelay;
    private float _timeBossActive;
    private float _timeBossActiveInv;
    private BossPortal _portal;
    private ActorLogicEnemy _boss;
    private int _bossIndex;
    private bool _showLevel;
	private bool _isBossSummoned;
	private bool _bossKilled;
	/// <summary>
	/// Kept only so ShowFtue can check that the portal still exists when the delayed call fires.
	/// </summary>
	private GameObject _portalObj;
	
    private void Awake()
    {
        _bossIndex = 0;
        _showLevel = false;
    }

    private void Start()
    {
        if (GameData._pInstance != null)
        {
            _timeBossActive = GameData._pInstance._bossTimer;
        }
        // The reciprocal is computed only for a positive duration, which avoids a division by
        // zero.
        if (_timeBossActive > 0.0f)
        {
            _timeBossActiveInv = 1.0f / _timeBossActive;
        }
        AddDebugMenu();

        // Unhooked in OnDestroy so a destroyed controller is not called by the static event.
        ActorLogicEnemy._OnBossKilled += OnBossKilled;
    }

    private void Update()
    {
        if (_pIsBossActive)
        {
            _timerBoss -= Time.deltaTime;
            // Once the timer reaches 0, _pIsBossActive turns false, so this branch runs on one
            // frame only. StartDeSpawnProcedure leads to DismissBoss through the portal's event.
            if (_timerBoss <= 0 && _portal != null)
            {
                _portal.StartDeSpawnProcedure();
            }
        }

        if (_timerBossDelay > 0)
        {
            _timerBossDelay -= Time.deltaTime;
        }
    }

    private void OnDestroy()
    {
        ActorLogicEnemy._OnBossKilled -= OnBossKilled;
    }

    /// <summary>
    /// Only some summon conditions are checked here; the portal and delay checks live in
    /// _pCanBossBeSummmoned.
    /// </summary>
    public void SummonBoss()
    {
        if (!_pBossesInUse) { return; }
        if (!_pIsBossLevel) { return; }
        if (_pIsBossActive) { return; }
        if (ControllerWaves._pInstance == null) { return; }

		_isBossSummoned = true;
		_bossKilled = false;
		
        // Wave enemies are shut down before the portal appears.
        ControllerWaves._pInstance.ShutDownLevel(true);

        _bossIndex = FindBossTypeForLevel();

        GameObject portalObj = Instantiate(Resources.Load(NAME_GO_BOSSPORTAL)) as GameObject;
        if (portalObj != null)
        {
            portalObj.transform.position = Vector3.zero;
            _portal = portalObj.GetComponent<BossPortal>();
            if (_portal == null)
            {
                Destroy(portalObj);
                return;
            }
            // Spawn start creates the boss, despawn start dismisses it, and despawn end closes the
            // level. The timer is then reset to the full duration.
            _portal._OnSpawnStart += StartSpawn;
            _portal._OnDeSpawnStart += DismissBoss;
            _portal._OnDeSpawnEnd += DismissBossEnd;
            _timerBoss = _timeBossActive;
        }
		
		Debug.Log(" show Boss" +(FtueModFruitBoss._pInstance != null && FtueModFruitBoss._pInstance.ShouldShowFtueForFruitBoss(FtueModFruitBoss.eFruitLocation.SHOWFRUITBOSS)));
		if(FtueModFruitBoss._pInstance != null && FtueModFruitBoss._pInstance.ShouldShowFtueForFruitBoss(FtueModFruitBoss.eFruitLocation.SHOWFRUITBOSS))
		{
			_portalObj = portalObj;
			// Called by method name after 1.8 s. OnMsgClose cancels it if the encounter ends
			// first.
			Invoke("ShowFtue",1.8f);
		}
		
    }

    public void OnBossKilled(int killerId)
    {
        // Kill events are ignored unless a boss is active, so a repeat event or a kill after
        // time-out does nothing.
        if (!_pIsBossActive) { return; }
        _timerBoss = 0;
		// This flag stops DismissBossEnd from also ending the level when the portal finishes
		// leaving.
		_bossKilled = true;
        if (GameBoard._pInstance != null)
        {
            GameBoard._pInstance._pBossesKilled++;
        }
        if (_portal != null)
        {
            _portal.OnDispose();
        }
        if (ControllerWaves._pInstance != null)
        {
            ControllerWaves._pInstance.EndLevel(true, true);
        }
        _showLevel = false;
		_isBossSummoned = false;
		OnMsgClose();
    }

    public void StartSpawn()
    {
        if (_portal == null) { return; }
        if (GameData._pInstance == null) { return; }
        // The actor is created at the origin and parented to this controller. A prefab that is not
        // an ActorLogicEnemy is destroyed with a warning.
        MirevexActor.ActorLogicBase actor = MirevexActor.ActorDataBase.CreateActor(GameData._pInstance.GetEnemyPrefabName(_bossIndex, true), Vector3.zero, transform.rotation);
        if (actor == null) { return; }
        actor.transform.parent = this.transform;

        if (!typeof(ActorLogicEnemy).IsAssignableFrom(actor.GetType()))
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "boss type created does not have a valid actor enemy script: " + GameData._pInstance.GetEnemyPrefabName(_bossIndex, true));
            Destroy(actor.gameObject);
            return;
        }
        _boss = (ActorLogicEnemy)actor;
        Vector3 spawnPos = _portal._pSpawnPos;
        // The boss starts 10 units below the portal's spawn point, and that spawn point is passed
        // to StartSpawnProcedure. A spawn point of (0,2,5) places the boss at (0,-8,5).
        spawnPos.y -= 10;
        _boss._pPosition = spawnPos;
        _boss.StartSpawnProcedure(new object[] { _portal._pSpawnPos });
    }

    public void DismissBoss()
    {
        if (_pBossActor == null) { return; }
        if (!_pBossActor._pIsInPlay) { return; }

        _timerBoss = 0;
        if (GameData._pInstance != null)
        {
            // Starts the cool-down before the next summon.
            _timerBossDelay = GameData._pInstance._bossTimerDelay;
        }
        if (_boss != null)
        {
            // The move is identified by this hash. Without a movement system, the actor is
            // returned at once instead.
            const uint moveNameHash = 510526665;
            if (_boss._pMovementSystem != null)
            {
                _boss._pMovementSystem.PlayMove(moveNameHash, true, true);
            }
            else
            {
                _boss.ReturnActor();
            }
        }
        _showLevel = false;
		_isBossSummoned = false;
    }

    public void DismissBossEnd()
    {
        // Runs only when the boss was not killed. In that case the level ends with its second flag
        // false, while OnBossKilled passes true.
        if (!_bossKilled && ControllerWaves._pInstance != null)
        {
            ControllerWaves._pInstance.EndLevel(true, false);
			OnMsgClose();
        }
    }

    public int FindBossTypeForLevel()
    {
        return FindBossTypeForLevel(ControllerLevel._pLevelCurrent);
    }

    public int FindBossTypeForLevel(int level)
    {
        if (GameData._pInstance == null) { return 0; }
        // With a boss every 5 levels and 3 types, level 10 gives 2 % 3 = 2 and level 15 gives 3 %
        // 3 = 0.
        return (level / GameData._pInstance._bossesEveryXLevel) % GameData._pInstance._pNumBossTypes;
    }

    public bool IsBossLevel(int level)
    {
        if (!_pBossesInUse) { return false; }
        if (GameData._pInstance == null) { return false; }
        // Level 0 also passes this test. With every 5, levels 0, 5, 10 and so on are boss levels.
        return (level % GameData._pInstance._bossesEveryXLevel) == 0;
    }
	
	private void ShowFtue()
	{
		
		if(_portalObj!=null)
		{
			Debug.Log("bossposstion "+_portalObj.transform.position);
			// Centres the tutorial target on the world origin, and closing the message calls
			// OnMsgClose.
			ScreenLayerFtue2.TargetCentreAndShowWorldSpace(new Vector3(0,0,0), false);
			
			ScreenLayerFtue2.ClickHide();
			
			ControllerFtue._pInstance.DisplayFtueMessage(ControllerFtue.eMessageInstance.M_FRUIT_BOSS);	
			
			ScreenLayerFtue2._OnMsgClose += OnMsgClose;
			
		}
			
	}
	/// <summary>
	/// Also called from the kill and level-end paths, so the tutorial is torn down even if it never
	/// showed. Removing a handler that was never added has no effect.
	/// </summary>
	private void OnMsgClose()
	{
		if(IsInvoking("ShowFtue"))
		{
			CancelInvoke("ShowFtue");
		}
		if(FtueModFruitBoss._pInstance != null)
		{
			FtueModFruitBoss._pInstance.OnFtueForFruitBossComplete(FtueModFruitBoss.eFruitLocation.SHOWFRUITBOSS);
		}
		ScreenLayerFtue2._OnMsgClose -= OnMsgClose;
		ScreenLayerFtue2.TargetHide();
		ScreenLayerFtue2.MessageHide();
			
	}

    private void AddDebugMenu()
    {
        // main boss debug menu
        MirevexDebugMenu mainBossDebugMenu = new MirevexDebugMenu("BOSS CONTROL");
        // The button label is chosen once, when the menu is built.
        mainBossDebugMenu.AddButton(new MirevexDebugMenuButton(mainBossDebugMenu, _pBossesInUse ? "TURN OFF" : "TURN ON", () => { GameData._pInstance._bossesInUse = !GameData._pInstance._bossesInUse; }));
        mainBossDebugMenu.AddButton(new MirevexDebugMenuButton(mainBossDebugMenu, "SUMMON", () => { SummonBoss(); }));
        mainBossDebugMenu.AddButton(new MirevexDebugMenuButton(mainBossDebugMenu, "DISMISS", () => { if (_portal != null) { _portal.StartDeSpawnProcedure(); } }));
        // KILL deals damage equal to the boss's current health.
        mainBossDebugMenu.AddButton(new MirevexDebugMenuButton(mainBossDebugMenu, "KILL", () => { ActorLogicEnemy boss = null; if (ActorDataEnemy.FindBoss(ref boss)) { boss.TakeDamage(boss._pHealth, boss._pPosition, Vector3.forward, -1, false, DropType.NONE); } }));

        MirevexDebugMenuManager.RegisterRootDebugMenu(mainBossDebugMenu);
    }
}
