/*
 * Runs the fruit-wave loop for each level. On startup it reads a saved kill count from PlayerPrefs
 * and builds a pool of enemy type indexes from GameData fruit numbers and the current zone and
 * set. It can place some enemies at fixed points right away, then, while the level is active,
 * counts down a random timer and spawns a SpawnBush carrying the next type drawn from the pool.
 * Kills arrive through ActorLogicEnemy._OnEnemyKilled; the kill count drives progress, boss
 * summoning and the end-of-level check in Update. Moving on subscribes to ControllerEnviroMill's
 * scene-change events, whose handlers set up the next level at the chosen offset and then switch
 * it on.
 */
using Facades;
using DataBlueprints;
using DG.Tweening;
using UnityEngine;
using _Scripts._Screens;
using System.Collections.Generic;

public class ControllerWaves : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "ControllerWaves - ";

    /// <summary>
    /// PlayerPrefs key for the current level's kill count; it is written on pause and on destroy,
    /// and Start reads it back as the last session's kills.
    /// </summary>
    private const string PREFS_KEY_NUM_KILLED = "NK";

    private const int NUM_PESANTS_SET_BOSS_MULTIPLIER = 10;

    /// <summary>
    /// Bounds in seconds for the random base delay between timed spawns, before the spell and squad
    /// factors are applied.
    /// </summary>
    private const float TIME_BETWEEN_SPAWN_MIN = 1f;
    private const float TIME_BETWEEN_SPAWN_MAX = 2f;
    /// <summary>
    /// Multiplied into the delay when the matching spell is active, and both can apply at once: a
    /// 1.5 s base with both spells becomes 1.5 * 0.25 * 0.15 = 0.05625 s.
    /// </summary>
    private const float MULTIPLIER_SPELL_SPAWN_RATE = 0.25f;
    private const float MULTIPLIER_SPELL_HARVEST_TIME = 0.15f;

    private const float DELAY_SCENE_CHANGE = 2f;

    private const float BOSS_TIME = 30f;
    private const float BOSS_TIME_INV = 1f / BOSS_TIME;

    /// <summary>
    /// The squad-size delay factor runs from MIN (1, empty squad) down to MAX (0.3, full squad), so
    /// RANGE is 0.7.
    /// </summary>
    private const float SPAWN_SPEED_MULTIPLIER_ACTIVE_NOMS_MAX = 0.3f;
    private const float SPAWN_SPEED_MULTIPLIER_ACTIVE_NOMS_MIN = 1f;
    private const float SPAWN_SPEED_MULTIPLIER_ACTIVE_NOMS_RANGE = SPAWN_SPEED_MULTIPLIER_ACTIVE_NOMS_MIN - SPAWN_SPEED_MULTIPLIER_ACTIVE_NOMS_MAX;

    private const string NAME_GO_MONSTERS = "Nommers";
    private const string NAME_GO_ENEMIES = "Nommees";
    private const string NAME_GO_SPAWNBUSH = "SpawnBush";

    readonly Vector3 POS_BOSS_SPAWN = new Vector3(0f, 10f, 0f);

    /// <summary>
    /// The single live instance, set at the end of Awake and cleared in OnDestroy.
    /// </summary>
    private static ControllerWaves _instance = null;

    public bool _debugRanderInfo;

    /// <summary>
    /// Fixed positions used by PrecanSomeEnemies; null entries are skipped there.
    /// </summary>
    public Transform[] _spawnPointsPreCanned;

    /// <summary>
    /// Kills needed for the level. It is set from the pool size in SetUpNewLevel, raised by
    /// AddEnemyFromPortal and zeroed by ShutDownLevel and StartNextLevel.
    /// </summary>
    private int _numEnemiesForLevelCount;
    private int _numEnemiesKilledInLevel;
    /// <summary>
    /// Kills restored from PlayerPrefs. The first SetUpNewLevel uses them and then sets this to -1,
    /// so they are applied once.
    /// </summary>
    private int _numEnemiesKilledLastPlaySession;

    private bool _levelActive;

    /// <summary>
    /// Seconds left until the next timed spawn; UpdateSpawning counts it down.
    /// </summary>
    private float _timerSpawn;

    /// <summary>
    /// Enemy counts per eEnemyType: index 0 is UNARMED and index 1 is ARMED.
    /// </summary>
    private List<int> _enemiesOfTypeForLevel;
    /// <summary>
    /// Controller type indexes not yet spawned. Entries are drawn at random and removed, so this
    /// list shrinks as spawning goes on.
    /// </summary>
    private List<int> _enemiesForLevel;


    private Transform _enemiesTransform;
    private Transform _monstersTransform;


    public static ControllerWaves _pInstance
    {
        get
        {
            return _instance;
        }
    }

    public bool _pLevelActive
    {
        get { return _levelActive; }
    }

    /// <summary>
    /// Returns null when there is no instance or when Awake found no object with that name.
    /// </summary>
    public static Transform _pMonstersParentTrans
    {
        get
        {
            if (_instance == null)
            {
                return null;
            }
            return _instance._monstersTransform;
        }
    }

    public static Transform _pEnemyParentTrans
    {
        get
        {
            if (_instance == null)
            {
                return null;
            }
            return _instance._enemiesTransform;
        }
    }

    /// <summary>
    /// Kills divided by planned, clamped to 0..1; for example 6 of 20 gives 0.3. It returns 1 when
    /// nothing is planned, as after ShutDownLevel.
    /// </summary>
    public float _pLevelProgressNormalised { get
        {
            if (_numEnemiesForLevelCount == 0)
            {
                return 1f;
            }
            return Mathf.Clamp01(_numEnemiesKilledInLevel/(float)_numEnemiesForLevelCount);
        } }

    private int _pNumEnemiesThisLevel { get { return _numEnemiesForLevelCount; } }

    /// <summary>
    /// Planned minus what is left in the pool. Restored kills, which remove pool entries, therefore
    /// count as spawned, and portal additions raise this without any spawn.
    /// </summary>
    private int _pNumEnemiesSpawned { get {
            if (_enemiesForLevel == null)
            {
                return 0;
            }
            return _numEnemiesForLevelCount - _enemiesForLevel.Count;
        } }

    private int _pNumEnemiesStillToSpawn
    {
        get
        {
            if (_enemiesForLevel == null)
            {
                return 0;
            }
            return _enemiesForLevel.Count;
        }
    }

    /// <summary>
    /// Floored at zero so that kills beyond the plan cannot give a negative count.
    /// </summary>
    private int _pNumEnemiesStillToKill { get {
            return Mathf.Max(_pNumEnemiesThisLevel - _numEnemiesKilledInLevel, 0);
        } }

    /// <summary>
    /// This is never true on a boss level, so Update does not end such a level through this check.
    /// </summary>
    private bool _pHasKilledAllEnemiesThisLevel { get { return _pNumEnemiesStillToKill <= 0 && !ControllerBoss._pIsBossLevel; } }


    /// <summary>
    /// Worked example: a 1.5 s base, no spells and 5 squad members gives 5/15 = 0.333, inverse
    /// 0.667, factor 0.3 + 0.7 * 0.667 = 0.767, result 1.15 s. With 15 or more members the factor
    /// bottoms out at 0.3.
    /// </summary>
    private float _pTimeTillNextSpawnCalc { get {
            float spawnCalc = Random.Range(TIME_BETWEEN_SPAWN_MIN, TIME_BETWEEN_SPAWN_MAX);
            if(ControllerSpells.IsSpellActive(ControllerSpells.eSpells.SPAWN_RATE))
            {
                spawnCalc *= MULTIPLIER_SPELL_SPAWN_RATE;
            }
            if (ControllerSpells.IsSpellActive(ControllerSpells.eSpells.HARVEST_TIME))
            {
                spawnCalc *= MULTIPLIER_SPELL_HARVEST_TIME;
            }

            if (SquadController._pSquadMonster != null)
            {
                float numMultiplierInverseNormalised = 1f - Mathf.Clamp01(SquadController._pSquadMonster._pNumMembers * (1f / 15f));
                float spawnMult = SPAWN_SPEED_MULTIPLIER_ACTIVE_NOMS_MAX + (SPAWN_SPEED_MULTIPLIER_ACTIVE_NOMS_RANGE * numMultiplierInverseNormalised);
                spawnCalc *= spawnMult;
            }

            return spawnCalc; } }

    /// <summary>
    /// A duplicate destroys itself before subscribing, so only the first instance listens for
    /// kills. The parents are looked up by object name and stay null if not found.
    /// </summary>
    void Awake()
    {
        if (_instance != null)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "instance already exists, there should only ever be one....");
            Destroy(gameObject);
            return;
        }

        GameObject enemyParentGo = GameObject.Find(NAME_GO_ENEMIES);
        if (enemyParentGo != null)
        {
            _enemiesTransform = enemyParentGo.transform;
        }

        GameObject monstersParentGo = GameObject.Find(NAME_GO_MONSTERS);
        if (monstersParentGo != null)
        {
            _monstersTransform = monstersParentGo.transform;
        }

        ActorLogicEnemy._OnEnemyKilled += OnEnemyKilled;

        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The restored kills are applied to the level built just below.
        if (PlayerPrefs.HasKey(PREFS_KEY_NUM_KILLED))
        {
            _numEnemiesKilledLastPlaySession = PlayerPrefs.GetInt(PREFS_KEY_NUM_KILLED);
        }

        // The first level gets pre-placed enemies and starts active, without waiting for an
        // environment transition.
        SetUpNewLevel(Vector3.zero, true, true);

        AddDebugMenu();
    }

    /// <summary>
    /// Grace period in seconds. The level end is not checked until it reaches zero, and nothing
    /// resets it, so it only delays the first check after load.
    /// </summary>
    float initTimer = 2;

    // Update is called once per frame
    void Update()
    {
        initTimer = Mathf.Max(initTimer - Time.deltaTime, 0);

        // This runs before the active test, so the end condition is checked whether or not the
        // level is active. It also needs the HUD on top and no FTUE running.
        if (_pHasKilledAllEnemiesThisLevel && initTimer <= 0 && ScreenHelper._pHudOnTop && !ControllerFtue._pFtueActive)
        {
            EndLevel();
        }

        if (!_levelActive)
        {
            return;
        }

        UpdateSpawning();
    }

    /// <summary>
    /// Only the registered instance unsubscribes and saves, so a duplicate destroyed in Awake
    /// leaves the shared state untouched.
    /// </summary>
    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;

            ActorLogicEnemy._OnEnemyKilled -= OnEnemyKilled;

            PlayerPrefs.SetInt(PREFS_KEY_NUM_KILLED, _numEnemiesKilledInLevel);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The kill count is stored when the app is paused; nothing happens on resume.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            PlayerPrefs.SetInt(PREFS_KEY_NUM_KILLED, _numEnemiesKilledInLevel);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Order matters here. The per-type counts feed CalculateNumberOfEnemyIndexesForLevel, and the
    /// total is read from the pool before restored kills remove entries, so the total stays the
    /// full plan.
    /// </summary>
    public void SetUpNewLevel(Vector3 offsetPos, bool preCanEnemies, bool startImmediately = false)
    {
        _timerSpawn = 0f;
        _numEnemiesKilledInLevel = 0;

        if (_enemiesOfTypeForLevel == null)
        {
            _enemiesOfTypeForLevel = new List<int>();
        }
        else
        {
            _enemiesOfTypeForLevel.Clear();
        }

        // The loop covers UNARMED and ARMED; NUM_ENEMY_TYPES is only its bound.
        for (eEnemyType type = eEnemyType.UNARMED; type < eEnemyType.NUM_ENEMY_TYPES; type++)
        {
            _enemiesOfTypeForLevel.Add(GetNumberOfEnemiesOfTypeForLevel(type));
        }

        CalculateNumberOfEnemyIndexesForLevel();
        _numEnemiesForLevelCount = _enemiesForLevel.Count;

        // Example: 7 saved kills and a pool of 20 start the kill count at 7 and remove 7 random
        // entries, leaving 13 to spawn. The loop stops early if the pool runs out.
        if (_numEnemiesKilledLastPlaySession > 0)
        {
            _numEnemiesKilledInLevel = _numEnemiesKilledLastPlaySession;
            _numEnemiesKilledLastPlaySession = -1; // so this condition can not be called again, only at startup

            for (int i = 0; i < _numEnemiesKilledInLevel && _enemiesForLevel.Count > 0; i++)
            {
                _enemiesForLevel.RemoveAt(Random.Range(0, _enemiesForLevel.Count));
            }
        }

        if (preCanEnemies)
        {
            PrecanSomeEnemies(offsetPos);
        }

        // When false, the level stays idle until OnEnvironmentMoveFinished sets it active.
        _levelActive = startImmediately;
    }

    /// <summary>
    /// Stops spawning and clears the pool and counts. With hardReset it returns before the
    /// environment transition and the level increment.
    /// </summary>
    public void ShutDownLevel(bool hardReset = false)
    {
        _levelActive = false;

        if (_enemiesForLevel != null)
        {
            _enemiesForLevel.Clear();
        }
        _numEnemiesForLevelCount = 0;
        _numEnemiesKilledInLevel = 0;

        if (hardReset)
        {
            return;
        }

        // Each handler removes itself when it fires, so one transition sets up and starts exactly
        // one level.
        if (ControllerEnviroMill._pInstance != null)
        {
            ControllerEnviroMill._OnSceneChangeChosen += OnEnvironmentMoveChosen;
            ControllerEnviroMill._OnSceneChangeComplete += OnEnvironmentMoveFinished;
            Debug.Log("22222222222222222");
            ControllerEnviroMill._pInstance.SetUpNextEnvironmentTransition(DELAY_SCENE_CHANGE, true);
        }

        ControllerLevel._pInstance.IncrementLevel();
    }

    /// <summary>
    /// Stops the level and empties the pool. After a killed boss nothing more happens here.
    /// Otherwise, with the message flag on, the popup is shown, or nothing happens if either
    /// instance is missing. With the flag off, an interstitial is requested and the next level
    /// starts at once, without waiting for the ad.
    /// </summary>
    public void EndLevel(bool boss = false, bool bossKilled = true)
    {
        Debug.Log("End Level boss  " + boss + " bossKilled " + bossKilled);

        _levelActive = false;

        if (_enemiesForLevel != null)
        {
            _enemiesForLevel.Clear();
        }

        // Same as !boss || !bossKilled.
        if (!boss || (boss && !bossKilled))
        {
            if (GameData._pInstance._showLevelCompleteMessage)
            {
                if (ScreenLevelComplete._pInstance != null && ControllerLevel._pInstance != null)
                {

                    ScreenLevelComplete._pInstance._pLevel = ControllerLevel._pLevelCurrent;
                    Facades<ScreenFacade>.Instance.ShowPopupOverlay(ScreenLevelComplete._pInstance);
                    return;
                }
            }
            else
            {
                // The callback only records analytics for a successful ad; the level change below
                // does not depend on it.
                Yodo1SdkManager.instance.ShowAdInterstitial((Yodo1AdvertState AdvertState) =>
                {
                    if (AdvertState == Yodo1AdvertState.SUCCESSFUL)
                    {
                        AnalyticsManager.OnInterstitialWatched("stage_complete", "ingame");
                    }
                });


                // A failed boss fight moves on with isnext false, so the level number is not
                // incremented.
                if (boss && !bossKilled)
                {
                    StartNextLevel(false);

                    return;
                }

                StartNextLevel();
            }
        }
    }

    /// <summary>
    /// Kills every living enemy by dealing damage equal to its current health, zeroes the counts
    /// and asks for an environment transition. The new level is then built in
    /// OnEnvironmentMoveChosen and switched on in OnEnvironmentMoveFinished. With isnext false the
    /// level number stays the same.
    /// </summary>
    public void StartNextLevel(bool isnext = true)
    {

        if (ActorDataEnemy._pListEnemys != null)
        {
            for (int i = 0; i < ActorDataEnemy._pListEnemys.Count; i++)
            {
                if (ActorDataEnemy._pListEnemys[i] == null)
                {
                    continue;
                }
                if (ActorDataEnemy._pListEnemys[i]._pIsAlive)
                {
                    ActorDataEnemy._pListEnemys[i].TakeDamage(ActorDataEnemy._pListEnemys[i]._pHealth, ActorDataEnemy._pListEnemys[i]._pTargetPos, Vector3.up, -1, false);
                }
            }
        }

        // Zeroed after the kills above, so the progress counters start fresh for the coming level.
        _numEnemiesForLevelCount = 0;
        _numEnemiesKilledInLevel = 0;

        // new environment is set up here
        if (ControllerEnviroMill._pInstance != null)
        {
            ControllerEnviroMill._OnSceneChangeChosen += OnEnvironmentMoveChosen;
            ControllerEnviroMill._OnSceneChangeComplete += OnEnvironmentMoveFinished;
            Debug.Log("33333333333333333");
            ControllerEnviroMill._pInstance.SetUpNextEnvironmentTransition(DELAY_SCENE_CHANGE, isnext);
        }
        if (isnext)
        {
            ControllerLevel._pInstance.IncrementLevel();
        }

        // Triggers a pulse effect as a visual feedback for level change
        if (ScreenInRoom._pInstance != null)
        {
            ScreenInRoom._pInstance.LevelPulse();
        }
    }

    /// <summary>
    /// Spawns one bush at a given position, the same way a timed spawn does, and resets the timer
    /// so the next timed spawn waits a full delay. Unlike UpdateSpawning, it does not check
    /// _levelActive or the SPAWN_FRUIT permission.
    /// </summary>
    public void ForceSpawnBush(Vector3 pos)
    {
        if (SquadController._pSquadEnemy == null)
        {
            return;
        }

        if (SquadController._pSquadEnemy._pIsFull)
        {
            return;
        }

        // With an empty pool a random type is used, so the bush still spawns; such extras add
        // nothing to the planned total.
        int controllerIndex = ChooseNextEnemyTypeAndRemoveFromList();
        if (controllerIndex == -1)
        {
            controllerIndex = GetAnyRandomFruitType();
        }

        // The bush receives the type index and the enemies parent. An instance without a SpawnBush
        // component is destroyed.
        GameObject spawnGo = Instantiate(Resources.Load(NAME_GO_SPAWNBUSH)) as GameObject;
        if (spawnGo != null)
        {
            spawnGo.transform.position = pos;
            spawnGo.transform.Rotate(0f, Random.Range(0f, 360f), 0f);
            SpawnBush spawnBushRef = spawnGo.GetComponent<SpawnBush>();
            if (spawnBushRef == null)
            {
                Destroy(spawnGo);
            }
            else
            {
                spawnBushRef.SetUp(controllerIndex, _enemiesTransform);
            }
        }
        _timerSpawn = _pTimeTillNextSpawnCalc;
    }

    /// <summary>
    /// Runs each frame while the level is active, and returns early when the enemy squad is missing
    /// or full or fruit spawning is not permitted.
    /// </summary>
    private void UpdateSpawning()
    {
        if (SquadController._pSquadEnemy == null)
        {
            return;
        }

        if (SquadController._pSquadEnemy._pIsFull)
        {
            return;
        }

        if(!GameFeaturePermissions.CheckPermission(eFeature.SPAWN_FRUIT))
        {
            return;
        }

        _timerSpawn -= Time.deltaTime;
        if (_timerSpawn <= 0f)
        {
            // Half-width of the square spawn area around the origin.
            float max = 3.15f;

            // If the average is exactly the zero vector, the whole square is used. Otherwise x and
            // z are each picked in the half opposite the average's sign: an average x of -2 gives
            // x in 0..3.15, and an average z of 1 gives z in -3.15..0.
            Vector3 monsterAvPos = ActorDataMonster.GetAverageMonsterPosition();
            Vector3 randomPos = Vector3.zero;
            if (monsterAvPos == Vector3.zero)
            {
                randomPos = new Vector3(Random.Range(-max, max), 0f, Random.Range(-max, max));
            }
            else
            {
                randomPos = new Vector3(Random.Range(monsterAvPos.x < 0 ? 0 : -max, monsterAvPos.x < 0 ? max : 0), 0, Random.Range(monsterAvPos.z < 0 ? 0 : -max, monsterAvPos.z < 0 ? max : 0));
            }

            int controllerIndex = ChooseNextEnemyTypeAndRemoveFromList();
            if (controllerIndex == -1)
            {
                controllerIndex = GetAnyRandomFruitType();
            }

            GameObject spawnGo = Instantiate(Resources.Load(NAME_GO_SPAWNBUSH)) as GameObject;
            if (spawnGo != null)
            {
                spawnGo.transform.position = randomPos;
                spawnGo.transform.Rotate(0f, Random.Range(0f, 360f), 0f);
                SpawnBush spawnBushRef = spawnGo.GetComponent<SpawnBush>();
                if (spawnBushRef == null)
                {
                    Destroy(spawnGo);
                }
                else
                {
                    spawnBushRef.SetUp(controllerIndex, _enemiesTransform);
                }
            }

            // The timer is reset whenever a spawn was attempted, even if the prefab failed to
            // load.
            _timerSpawn = _pTimeTillNextSpawnCalc;
        }
    }

    /// <summary>
    /// Creates enemies directly, without a bush, at distinct spawn points shifted by offsetPos.
    /// Each one faces along the negated position of its unshifted point, is parented under the
    /// enemies transform and has its movement stopped.
    /// </summary>
    private void PrecanSomeEnemies(Vector3 offsetPos)
    {
        if (SquadController._pSquadEnemy == null)
        {
            return;
        }

        if (_spawnPointsPreCanned == null)
        {
            return;
        }

        if (_spawnPointsPreCanned.Length == 0)
        {
            return;
        }

        if (SquadController._pSquadEnemy._pIsFull)
        {
            return;
        }

        if (!GameFeaturePermissions.CheckPermission(eFeature.SPAWN_FRUIT))
        {
            return;
        }

        List<Transform> spawnPointsLeft = new List<Transform>();
        for (int i = 0; i < _spawnPointsPreCanned.Length; i++)
        {
            if (_spawnPointsPreCanned[i] == null)
            {
                continue;
            }

            spawnPointsLeft.Add(_spawnPointsPreCanned[i]);
        }

        // Unity's integer Random.Range excludes its upper bound: 20 planned and 6 valid points
        // give 0 to 5 pre-spawns, so zero is possible and the full minimum is never reached.
        int numToPreSpawn = Random.Range(0, Mathf.Min(_pNumEnemiesThisLevel, spawnPointsLeft.Count));
        for (int i = 0; i < numToPreSpawn; i++)
        {
            int randomSpawnInd = Random.Range(0, spawnPointsLeft.Count);
            int controllerIndex = ChooseNextEnemyTypeAndRemoveFromList();
            // Pre-spawning stops as soon as the pool is empty.
            if (controllerIndex == -1)
            {
                return;
            }
            ActorLogicEnemy newEnemy = CreateEnemy(controllerIndex, spawnPointsLeft[randomSpawnInd].position + offsetPos, Quaternion.LookRotation(-spawnPointsLeft[randomSpawnInd].position, Vector3.up), false);
            if (newEnemy != null)
            {
                newEnemy.transform.parent = _enemiesTransform;
                newEnemy.StopAllMovement();
            }
            // The used point is removed so no two pre-spawned enemies share a point.
            spawnPointsLeft.RemoveAt(randomSpawnInd);

            // Each pre-spawn adds half of a fresh random delay, so three pre-spawns push the first
            // timed spawn back by three such halves.
            _timerSpawn += _pTimeTillNextSpawnCalc * 0.5f;
        }
    }

    /// <summary>
    /// A uniform random pick without replacement. It returns -1 when the pool is absent or empty,
    /// and callers fall back or stop on that value.
    /// </summary>
    private int ChooseNextEnemyTypeAndRemoveFromList()
    {
        if (_enemiesForLevel == null)
        {
            return -1;
        }

        if (_pNumEnemiesStillToSpawn <= 0)
        {
            return -1;
        }

        int index = Random.Range(0, _enemiesForLevel.Count);
        int controllerType = _enemiesForLevel[index];
        _enemiesForLevel.RemoveAt(index);

        return controllerType;
    }


    #region event listeners
    // for adding any additional fruits when level is in prospect
    public void AddEnemyFromPortal()
    {
        _numEnemiesForLevelCount++;
    }

    /// <summary>
    /// Kills while the level is inactive are not counted. The boss is summoned on the kill that
    /// brings the remaining count to exactly 0, if the boss can be summoned.
    /// </summary>
    private void OnEnemyKilled(int actorId)
    {
        if (!_levelActive)
        {
            return;
        }
        
        _numEnemiesKilledInLevel++;

        if (_pNumEnemiesStillToKill == 0 && ControllerBoss._pCanBossBeSummmoned)
        {
            ControllerBoss._pInstance.SummonBoss();
        }

        if (GameBoard._pInstance != null)
        {
            GameBoard._pInstance._pFruitsEaten += 1;
        }
    }

    /// <summary>
    /// Removes itself so the setup runs once per transition, then builds the next level with
    /// pre-placed enemies but inactive.
    /// </summary>
    private void OnEnvironmentMoveChosen(Vector3 offset)
    {
        ControllerEnviroMill._OnSceneChangeChosen -= OnEnvironmentMoveChosen;

        // starts preparing the next level
        SetUpNewLevel(offset, true);
    }

    /// <summary>
    /// Removes itself and switches the level on, which resumes timed spawning.
    /// </summary>
    private void OnEnvironmentMoveFinished()
    {
        ControllerEnviroMill._OnSceneChangeComplete -= OnEnvironmentMoveFinished;

        // enables the level
        _levelActive = true;
    }
    #endregion event listeners


    #region spawning data
    /// <summary>
    /// Base plus (int)(zone * zoneMult) plus (int)((set - 1) * setMult), clamped to [min, max].
    /// Example: base 10, zone 2 with multiplier 1.5, set 3 with multiplier 2 gives 10 + 3 + 4 = 17.
    /// </summary>
    private int GetNumberOfEnemiesForLevel()
    {
        int numEnemies = GameData._pInstance._fruitNumbers._pTotalFruitBase + (int)(ControllerLevel._pZoneCurrent * GameData._pInstance._fruitNumbers._pTotalFruitZoneMultiplier) + (int)((ControllerLevel._pSetCurrent - 1) * GameData._pInstance._fruitNumbers._pTotalFruitSetMultiplier);

        if (numEnemies < GameData._pInstance._fruitNumbers._pTotalFruitMin)
        {
            numEnemies = GameData._pInstance._fruitNumbers._pTotalFruitMin;
        }

        if (numEnemies > GameData._pInstance._fruitNumbers._pTotalFruitMax)
        {
            numEnemies = GameData._pInstance._fruitNumbers._pTotalFruitMax;
        }

        return numEnemies;
    }

    /// <summary>
    /// UNARMED is floor(total / (1 + ratio)) and ARMED is floor(UNARMED * ratio). With a total of
    /// 17 and a ratio of 0.5 that gives 11 and 5, so rounding can leave the sum below the total.
    /// </summary>
    private int GetNumberOfEnemiesOfTypeForLevel(eEnemyType type)
    {
        int numTotalFruit = GetNumberOfEnemiesForLevel();

        switch (type)
        {
            case eEnemyType.UNARMED:
                return Mathf.Max(0, Mathf.FloorToInt((float)numTotalFruit / (1f + GameData._pInstance._fruitNumbers._pTotalBigFruitRatio)));
            case eEnemyType.ARMED:
                return Mathf.Max(0, Mathf.FloorToInt(GetNumberOfEnemiesOfTypeForLevel(eEnemyType.UNARMED) * GameData._pInstance._fruitNumbers._pTotalBigFruitRatio));
            default:
                break;
        }

        return 0;
    }

    /// <summary>
    /// The fallback type for spawns after the pool is empty; the integer Random.Range excludes its
    /// upper bound.
    /// </summary>
    private int GetAnyRandomFruitType()
    {
        return Random.Range(0, 5);
    }

    /// <summary>
    /// Turns the per-type counts into a flat pool of controller type indexes, which SetUpNewLevel
    /// then reads for the level total.
    /// </summary>
    private void CalculateNumberOfEnemyIndexesForLevel()
    {
        if (_enemiesForLevel == null)
        {
            _enemiesForLevel = new List<int>();
        }
        else
        {
            _enemiesForLevel.Clear();
        }

        // With the small-levels cheat the pool holds a single entry with index 0.
        if (GameDefines.GlobalDefines._cheatSmallLevels)
        {
            _enemiesForLevel.Add(0);
            return;
        }

        float maxSmallFruitMult = GameData._pInstance._fruitNumbers._pSubTotalSmallFruitMaxSetMultiplier;
        // The cap is truncated: set 3 with a multiplier of 1.5 gives 4.
        int maxSmallFruit = (int)(ControllerLevel._pSetCurrent * maxSmallFruitMult);

        // each small bucket but the last is capped at the set times
        // _pSubTotalSmallFruitMaxSetMultiplier; the last takes the remainder
        int numSmallBlueberries = Mathf.Min(maxSmallFruit, _enemiesOfTypeForLevel[0]);
        int numBigBlueberries = Mathf.Min(maxSmallFruit, _enemiesOfTypeForLevel[0] - numSmallBlueberries);
        int numCarrots = Mathf.Min(maxSmallFruit, _enemiesOfTypeForLevel[0] - numSmallBlueberries - numBigBlueberries);
        // Example with a cap of 4: 11 unarmed splits 4, 4, 3, 0; 20 unarmed splits 4, 4, 4, 8.
        int numBigCarrots = _enemiesOfTypeForLevel[0] - numSmallBlueberries - numBigBlueberries - numCarrots;

        // making sure the maximum number of total fruit is taken into affect
        int capedMaxBigFruit = GameData._pInstance._fruitNumbers._pSubTotalBigFruitMax;
        // The first two armed buckets are capped and pineapples take the rest: 5 armed with a cap
        // of 2 gives 2, 2, 1.
        int numSmallWatermelons = Mathf.Min(capedMaxBigFruit, _enemiesOfTypeForLevel[1]);
        int numBigWatermelons = Mathf.Min(capedMaxBigFruit, _enemiesOfTypeForLevel[1] - numSmallWatermelons);
        int numSmallPineapples = Mathf.Max(0, _enemiesOfTypeForLevel[1] - numSmallWatermelons - numBigWatermelons);

        // The list holds the enum values, and those are what get passed on as controller indexes.
        for (int i = 0; i < numSmallBlueberries; i++)
        {
            _enemiesForLevel.Add((int)eControllerEnemyType.SMALL_BLUEBERRY);
        }
        for (int i = 0; i < numBigBlueberries; i++)
        {
            _enemiesForLevel.Add((int)eControllerEnemyType.BIG_BLUEBERRY);
        }
        for (int i = 0; i < numCarrots; i++)
        {
            _enemiesForLevel.Add((int)eControllerEnemyType.CARROT);
        }
        for (int i = 0; i < numBigCarrots; i++)
        {
            _enemiesForLevel.Add((int)eControllerEnemyType.BIG_CARROT);
        }
        for (int i = 0; i < numSmallWatermelons; i++)
        {
            _enemiesForLevel.Add((int)eControllerEnemyType.SMALL_WATERMELON);
        }
        for (int i = 0; i < numBigWatermelons; i++)
        {
            _enemiesForLevel.Add((int)eControllerEnemyType.BIG_WATERMELON);
        }
        for (int i = 0; i < numSmallPineapples; i++)
        {
            _enemiesForLevel.Add((int)eControllerEnemyType.SMALL_PINEAPPLE);
        }
    }


    /// <summary>
    /// Gets a prefab name from GameData by index and boss flag, creates it through
    /// ActorDataBase.CreateActor, and returns it only if it is an ActorLogicEnemy. Any other actor
    /// is destroyed, and null is returned then or when GameData is missing.
    /// </summary>
    private ActorLogicEnemy CreateEnemy(int index, Vector3 position, Quaternion rotation, bool boss)
    {
        if (GameData._pInstance != null)
        {
            ActorLogicEnemy enemyRef = null;
            MirevexActor.ActorLogicBase enemyActor = MirevexActor.ActorDataBase.CreateActor(GameData._pInstance.GetEnemyPrefabName(index, boss), position, rotation);
            if (enemyActor != null)
            {
                if (typeof(ActorLogicEnemy).IsAssignableFrom(enemyActor.GetType()))
                {
                    enemyRef = (ActorLogicEnemy)enemyActor;
                }

                if (enemyRef != null)
                {
                    return enemyRef;
                }
                else
                {
                    Debug.LogWarning(DEBUG_LOG_PREFIX + "enemy type created does not have a valid actor enemy script.");
                    Destroy(enemyActor.gameObject);
                }
            }
        }

        return null;
    }
    #endregion spawning data

    /// <summary>
    /// Indexes into _enemiesOfTypeForLevel; NUM_ENEMY_TYPES only bounds the loop in SetUpNewLevel.
    /// </summary>
    private enum eEnemyType
    {
        UNARMED = 0,
        ARMED = 1,
        NUM_ENEMY_TYPES = 2
    }


    private void AddDebugMenu()
    {
    }
}
