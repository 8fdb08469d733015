/*
 * Drives a bush that spawns one ordinary enemy, then plays its leaving animation. OnEnable resets
 * the animator flag, hides all six theme variants and shows the one that matches the current
 * environment theme. SetUp must come before StartSpawn, since it supplies the enemy type and the
 * parent transform. StartSpawn creates the enemy, turns and places it behind and below the bush,
 * starts its spawn, raises _OnFruitSpawned and arms the leave timer. Update then sets the Leaving
 * flag 0.65 s later, and Dispose destroys the bush.
 */
using UnityEngine;
using MirevexEngine.BaaS;
using LitJson;

public class SpawnBush : MonoBehaviour
{
    public const string ANIMBOOL_LEAVING = "Leaving";

    public const float DIST_SPAWN_OFFSET = 1.25f;
    private const float TIME_LEAVE_DELAY = 0.65f;

    private const string DEBUG_LOG_PREFIX = "SpawnBush - ";

    [SerializeField]
    private GameObject _bushSummer;
    [SerializeField]
    private GameObject _bushAutumn;
    [SerializeField]
    private GameObject _bushWinter;
    [SerializeField]
    private GameObject _bushSummerNight;
    [SerializeField]
    private GameObject _bushAutumnNight;
    [SerializeField]
    private GameObject _bushWinterNight;

    private int _enemyTypeToSpawn;
    private float _leaveTimer;
    private Animator _anims;
    private Transform _parentToEnemy;

    public static System.Action _OnFruitSpawned;

    /// <summary>
    /// Without an Animator, OnEnable and Update do nothing, but StartSpawn still spawns.
    /// </summary>
    private bool _pValid { get { return _anims != null; } }

    private void Awake()
    {
        _anims = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        if (!_pValid) { return; }

        // The reset runs on every enable, so a bush that is re-enabled starts fresh.
        _anims.SetBool(ANIMBOOL_LEAVING, false);

        if (_bushSummer != null)
        {
            _bushSummer.SetActive(false);
        }
        if (_bushAutumn != null)
        {
            _bushAutumn.SetActive(false);
        }
        if (_bushWinter != null)
        {
            _bushWinter.SetActive(false);
        }
        if (_bushSummerNight != null)
        {
            _bushSummerNight.SetActive(false);
        }
        if (_bushAutumnNight != null)
        {
            _bushAutumnNight.SetActive(false);
        }
        if (_bushWinterNight != null)
        {
            _bushWinterNight.SetActive(false);
        }

        // With no environment controller, or a theme not listed, every variant stays hidden.
        if (ControllerEnviroMill._pInstance != null)
        {
            switch (ControllerEnviroMill._pInstance._pThemeCurrent)
            {
                case eEnviroTheme.SUMMER_DAY:
                    {
                        if (_bushSummer != null)
                        {
                            _bushSummer.SetActive(true);
                        }
                        break;
                    }
                case eEnviroTheme.AUTUMN_DAY:
                    {
                        if (_bushAutumn != null)
                        {
                            _bushAutumn.SetActive(true);
                        }
                        break;
                    }
                case eEnviroTheme.WINTER_DAY:
                    {
                        if (_bushWinter != null)
                        {
                            _bushWinter.SetActive(true);
                        }
                        break;
                    }
                case eEnviroTheme.SUMMER_NIGHT:
                    {
                        if (_bushSummerNight != null)
                        {
                            _bushSummerNight.SetActive(true);
                        }
                        break;
                    }
                case eEnviroTheme.AUTUMN_NIGHT:
                    {
                        if (_bushAutumnNight != null)
                        {
                            _bushAutumnNight.SetActive(true);
                        }
                        break;
                    }
                case eEnviroTheme.WINTER_NIGHT:
                    {
                        if (_bushWinterNight != null)
                        {
                            _bushWinterNight.SetActive(true);
                        }
                        break;
                    }
            }
        }

        // A negative value means idle, since Update counts down only positive values.
        _leaveTimer = -1.0f;
    }

    private void Update()
    {
        if (!_pValid) { return; }

        if (_leaveTimer > 0)
        {
            _leaveTimer -= Time.deltaTime;
            // The timer goes below zero once, which sets Leaving. After that it stays negative and
            // nothing repeats.
            if (_leaveTimer < 0)
            {
                _anims.SetBool(ANIMBOOL_LEAVING, true);
            }
        }
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Both values are used only by StartSpawn. The type index goes to GetEnemyPrefabName with
    /// false.
    /// </summary>
    public void SetUp(int enemyType, Transform parent)
    {
        _enemyTypeToSpawn = enemyType;
        _parentToEnemy = parent;
    }

    public void StartSpawn()
    {
        if (GameData._pInstance == null) { return; }
        MirevexActor.ActorLogicBase actor = MirevexActor.ActorDataBase.CreateActor(GameData._pInstance.GetEnemyPrefabName(_enemyTypeToSpawn, false), transform.position, transform.rotation);
        if (actor == null) { return; }
        // An actor without ActorLogicEnemy is destroyed with a warning, and the leave timer does
        // not start.
        actor.transform.parent = _parentToEnemy;

        if (!typeof(ActorLogicEnemy).IsAssignableFrom(actor.GetType()))
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "enemy type created does not have a valid actor enemy script: " + GameData._pInstance.GetEnemyPrefabName(_enemyTypeToSpawn, false));
            Destroy(actor.gameObject);
            return;
        }

        ActorLogicEnemy fruitActor = (ActorLogicEnemy)actor;
        fruitActor.transform.Rotate(0f, UnityEngine.Random.Range(0f, 360f), 0f);
        // After a random yaw, the enemy moves 1.25 units back along its forward and 10 units down.
        // A bush at (2,0,3) with the enemy facing +z gives (2,-10,1.75).
        Vector3 spawnPos = fruitActor._pPosition + (fruitActor._pForward * -DIST_SPAWN_OFFSET);
        spawnPos.y -= 10;
        fruitActor._pPosition = spawnPos;
        // Passes null, while the boss spawn passes its target position.
        fruitActor.StartSpawnProcedure(null);

        // A static event, so one handler hears every bush's spawn.
        if (_OnFruitSpawned != null)
        {
            _OnFruitSpawned.Invoke();
        }

        // Arms the 0.65 s countdown that Update turns into the Leaving flag.
        _leaveTimer = TIME_LEAVE_DELAY;
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }
}
