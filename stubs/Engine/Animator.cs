// Stand-in for the Unity engine: UnityEngine.Animator, a state machine reduced to what the stand-in can run:
// each state is a clip registered with AddStateClip (stand-in only); Play/CrossFade play that state's clip in
// game time and fire its AnimationEvents on this object's scripts; the first registered state is the default
// state, played whenever the Animator is enabled. Bool parameters are stored; a bool can be bound to a state
// with AddBoolTransition (stand-in only) so that setting it plays that state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        sealed class BoolTransition
        {
            public string Parameter;
            public bool Value;
            public string State;
        }

        List<string> m_StateOrder = new List<string>();
        Dictionary<string, AnimationClip> m_StateClips = new Dictionary<string, AnimationClip>();
        List<BoolTransition> m_BoolTransitions = new List<BoolTransition>();
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        AnimationState m_Current;

        /// <summary>Stand-in only: the clip played by the state of that name (the first state added is the default).</summary>
        public void AddStateClip(string state, AnimationClip clip)
        {
            if (!m_StateClips.ContainsKey(state))
                m_StateOrder.Add(state);
            m_StateClips[state] = clip;
        }

        /// <summary>Stand-in only: setting the bool parameter to value plays the state (a transition of the controller).</summary>
        public void AddBoolTransition(string parameter, bool value, string state)
        {
            m_BoolTransitions.Add(new BoolTransition { Parameter = parameter, Value = value, State = state });
        }

        public void Play(string stateName)
        {
            if (stateName == null || !m_StateClips.TryGetValue(stateName, out AnimationClip clip))
            {
                Debug.LogWarning("Animator.GotoState: State could not be found (" + stateName + ")");
                return;
            }
            m_Current = new AnimationState(clip, stateName);
            m_Current.Begin();
            EngineLoop.AddTicker(this);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName);
        }

        public void SetBool(string name, bool value)
        {
            bool had = m_Bools.TryGetValue(name, out bool old);
            m_Bools[name] = value;
            if (had && old == value)
                return;
            foreach (BoolTransition t in m_BoolTransitions.ToArray())
                if (t.Parameter == name && t.Value == value && isActiveAndEnabled)
                    Play(t.State);
        }

        #region Engine

        internal override void OnEngineEnable()
        {
            if (m_StateOrder.Count > 0)
                Play(m_StateOrder[0]);
        }

        internal override void OnEngineDisable()
        {
            m_Current = null;
            m_Bools.Clear();
        }

        internal override void EngineTick()
        {
            AnimationState current = m_Current;
            if (current == null || !current.m_Playing)
            {
                EngineLoop.RemoveTicker(this);
                return;
            }
            current.Advance(Time.deltaTime, gameObject);
        }

        internal override void OnCloned()
        {
            m_Current = null;
        }

        #endregion
    }
}
