/*
 * Builds two static Squad objects in Awake, each capped by a serialized maximum. The enemy squad
 * counts living entries of ActorDataEnemy's list, and the monster squad counts through
 * ActorDataMonster.CountMonsters. Other code reads them through the static properties, which are
 * null before Awake and after the registered instance is destroyed. A second instance destroys its
 * own game object and leaves the first one's squads in place.
 */
using UnityEngine;
using _Scripts._Screens;

namespace Facades
{
    /// <summary>
    /// The two squads on the board: the enemy squad (the live fruit, from ActorDataEnemy) and the
    /// monster squad (the nommies under "Nommers"), each against its maximum from the data.
    /// </summary>
    public class SquadController : MonoBehaviour
    {
        private const string DEBUG_LOG_PREFIX = "[SquadController] ";

        private static SquadController _instance = null;
        private static Squad _squadEnemy = null;
        private static Squad _squadMonster = null;

        [SerializeField]
        private int _maxEnemies = 1;
        [SerializeField]
        private int _maxMonsters = 1;

        #region Properties
        public static Squad _pSquadEnemy { get { return _squadEnemy; } }
        public static Squad _pSquadMonster { get { return _squadMonster; } }
        #endregion Properties

        #region MonoBehaviour
        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Debug.LogWarning(DEBUG_LOG_PREFIX + "instance already exists, there should only ever be one....");
                Destroy(gameObject);
                return;
            }

            _instance = this;

            // The squads keep the counting delegates rather than counts, so every read of
            // _pNumMembers or _pIsFull counts again. The maximums stay at their values when Awake
            // ran.
            _squadEnemy = new Squad(CountLiveEnemies, _maxEnemies);
            _squadMonster = new Squad(ActorDataMonster.CountMonsters, _maxMonsters);

            Debug.Log(DEBUG_LOG_PREFIX + "Squads set up: enemies up to " + _maxEnemies + ", monsters up to " + _maxMonsters);
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the statics, so destroying a rejected duplicate
            // leaves the live squads untouched.
            if (_instance == this)
            {
                _instance = null;
                _squadEnemy = null;
                _squadMonster = null;
            }
        }
        #endregion MonoBehaviour

        #region Private_Methods
        private int CountLiveEnemies()
        {
            int count = 0;
            for (int i = 0; i < ActorDataEnemy._pListEnemys.Count; i++)
            {
                ActorLogicEnemy enemy = ActorDataEnemy._pListEnemys[i];
                // Null entries and dead enemies are skipped, so only living ones count toward the
                // maximum.
                if (enemy != null && enemy._pIsAlive)
                {
                    count++;
                }
            }
            return count;
        }
        #endregion Private_Methods
    }
}
