// Stand-in for the Unity engine: UnityEngine.Animation (legacy), a set of named clips of which one plays at a
// time in game time: isPlaying stays true until the clip's length has passed, and the clip's AnimationEvents
// call their methods on this object's scripts when their time is reached. The default clip plays by itself
// when the component is enabled (play automatically), as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Animation;
        List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip
        {
            get { return m_Animation; }
            set { m_Animation = value; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.m_Playing)
                        return true;
                return false;
            }
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in m_States)
                if (s.m_Name == name)
                    return s;
            return null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
                return;
            AnimationState existing = Find(newName);
            if (existing != null)
                m_States.Remove(existing);
            m_States.Add(new AnimationState(clip, newName));
        }

        public bool Play()
        {
            if (m_Animation == null)
                return false;
            AnimationState state = StateForDefaultClip();
            return Play(state.m_Name);
        }

        public bool Play(string animation)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in m_States)
                if (s != state && s.m_Playing)
                    s.Halt();
            if (!state.m_Playing)
                state.Begin();
            EngineLoop.AddTicker(this);
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States)
                s.Halt();
        }

        public void Rewind()
        {
            foreach (AnimationState s in m_States)
            {
                s.m_Time = 0f;
                s.m_Version++;
            }
        }

        public void Sample()
        {
            // Unity applies the clips' curves at their current times here; the stand-in's clips carry no
            // curves (only length and events), so there is no pose to apply.
        }

        AnimationState StateForDefaultClip()
        {
            foreach (AnimationState s in m_States)
                if (s.m_Clip == m_Animation)
                    return s;
            AnimationState state = new AnimationState(m_Animation, m_Animation.name);
            m_States.Add(state);
            return state;
        }

        #region Engine

        internal override void OnEngineEnable()
        {
            if (m_Animation != null)
                Play();
        }

        internal override void OnEngineDisable()
        {
            Stop();
        }

        internal override void EngineTick()
        {
            foreach (AnimationState s in m_States.ToArray())
                if (s.m_Playing)
                    s.Advance(Time.deltaTime, gameObject);
            if (!isPlaying)
                EngineLoop.RemoveTicker(this);
        }

        internal override void OnCloned()
        {
            List<AnimationState> states = new List<AnimationState>();
            foreach (AnimationState s in m_States)
                states.Add(new AnimationState(s.m_Clip, s.m_Name));
            m_States = states;
        }

        #endregion
    }
}
