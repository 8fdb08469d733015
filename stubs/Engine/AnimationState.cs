// Stand-in for the Unity engine: UnityEngine.AnimationState, one clip of an Animation (or the current state of
// an Animator) being played: its time runs in game time and the clip's events fire as their times are passed.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal AnimationClip m_Clip;
        internal string m_Name;
        internal float m_Time;
        internal bool m_Playing;
        internal int m_Version;

        internal AnimationState(AnimationClip clip, string name)
        {
            m_Clip = clip;
            m_Name = name;
        }

        public string name { get { return m_Name; } set { m_Name = value; } }
        public AnimationClip clip { get { return m_Clip; } }
        public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; } = WrapMode.Default;

        public bool enabled
        {
            get { return m_Playing; }
            set { m_Playing = value; m_Version++; }
        }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; m_Version++; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? m_Time / length : 0f; }
            set { time = value * length; }
        }

        internal void Begin(bool rewind)
        {
            if (rewind)
                m_Time = 0f;
            m_Playing = true;
            m_Version++;
        }

        internal void Halt()
        {
            m_Playing = false;
            m_Time = 0f;
            m_Version++;
        }

        WrapMode EffectiveWrap(WrapMode owner)
        {
            if (wrapMode != WrapMode.Default) return wrapMode;
            if (m_Clip != null && m_Clip.wrapMode != WrapMode.Default) return m_Clip.wrapMode;
            return owner;
        }

        // Advances by dt and fires the events whose time was reached; a clip played Once stops at its end.
        internal void Advance(float dt, GameObject target, WrapMode ownerWrap)
        {
            if (!m_Playing)
                return;
            float len = length;
            float from = m_Time;
            float to = from + dt * speed;
            WrapMode wrap = EffectiveWrap(ownerWrap);
            int version = m_Version;
            if (to < len)
            {
                m_Time = to;
                Fire(from, to, false, target, version);
                return;
            }
            if (wrap == WrapMode.Loop && len > 0f)
            {
                m_Time = (to - len) % len;
                if (Fire(from, len, false, target, version))
                    Fire(0f, m_Time, false, target, version);
                return;
            }
            if (wrap == WrapMode.ClampForever)
            {
                m_Time = len;
                Fire(from, len, from < len, target, version);
                return;
            }
            m_Time = len;
            if (!Fire(from, len, true, target, version))
                return;
            m_Time = 0f;
            m_Playing = false;
        }

        // Fires events with time in [from, to) ([from, to] at the clip's end); false if an event changed the state.
        bool Fire(float from, float to, bool includeEnd, GameObject target, int version)
        {
            if (m_Clip == null)
                return true;
            foreach (AnimationEvent e in m_Clip.EventList.ToArray())
            {
                if (e.time < from || e.time > to || (e.time == to && !includeEnd))
                    continue;
                e.Fire(target);
                if (!m_Playing || m_Version != version)
                    return false;
            }
            return true;
        }
    }
}
