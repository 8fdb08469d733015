// Stand-in for the maker's MirevexActor.ActorLogicBase: the logic component of an actor made by ActorDataBase.CreateActor.
using UnityEngine;

namespace MirevexActor
{
    public class ActorLogicBase : MonoBehaviour
    {
        const string DEBUG_LOG_PREFIX = "[ActorLogicBase] ";

        /// <summary>
        /// The actor's id: CreateActor numbers the actors it makes from 0 up; -1 for one it did not make.
        /// </summary>
        public int _pActorId { get; internal set; } = -1;

        #region Public_Methods

        /// <summary>
        /// Hook: CreateActor calls it once the actor stands at its spawn position.
        /// </summary>
        public virtual void OnSpawn()
        {
        }

        /// <summary>
        /// Takes the actor out of play: its whole object is destroyed.
        /// </summary>
        public virtual void ReturnActor()
        {
            Debug.Log(DEBUG_LOG_PREFIX + "Returning actor " + gameObject.name);
            Destroy(gameObject);
        }

        #endregion
    }
}
