// Stand-in for the maker's MirevexActor.ActorDataBase: makes actors from the prefabs registered with Resources.
using UnityEngine;

namespace MirevexActor
{
    public static class ActorDataBase
    {
        const string DEBUG_LOG_PREFIX = "[ActorDataBase] ";

        static int _nextActorId = 0;

        #region Public_Methods

        /// <summary>
        /// Instantiates the prefab of that name at pos/rot (under parent when given) and returns
        /// its ActorLogicBase, or null when there is no such prefab or it has no actor logic.
        /// </summary>
        public static ActorLogicBase CreateActor(string prefabName, Vector3 pos, Quaternion rot, Transform parent = null)
        {
            GameObject prefab = string.IsNullOrEmpty(prefabName) ? null : Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError(DEBUG_LOG_PREFIX + "No prefab named " + prefabName);
                return null;
            }

            GameObject actorObj = Object.Instantiate(prefab, pos, rot);
            if (parent != null)
                actorObj.transform.SetParent(parent, true);

            ActorLogicBase actor = actorObj.GetComponentInChildren<ActorLogicBase>(true);
            if (actor == null)
            {
                Debug.LogError(DEBUG_LOG_PREFIX + "Prefab " + prefabName + " has no ActorLogicBase");
                Object.Destroy(actorObj);
                return null;
            }

            Debug.Log(DEBUG_LOG_PREFIX + "Created " + actor.GetType().Name + " from " + prefabName + " at " + pos);
            actor._pActorId = _nextActorId++;
            actor.OnSpawn();
            return actor;
        }

        #endregion
    }
}
