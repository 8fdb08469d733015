// Stand-in for the Unity engine: UnityEngine.AnimationState, one clip of an Animation (or the current state of
// an Animator) being played: its time runs in game time and the clip's events fire as their times are passed.
namespace UnityEngine
{
    internal sealed class AnimationState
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

        internal float length { get { return m_Clip != null ? m_Clip.length : 0f; } }

        internal void Begin()
        {
            m_Playing = true;
            m_Version++;
        }

        internal void Halt()
        {
            m_Playing = false;
            m_Time = 0f;
            m_Version++;
        }

        // Advances by dt and fires the events whose time was reached; the clip plays once and stops at its end.
        internal void Advance(float dt, GameObject target)
        {
            if (!m_Playing)
                return;
            float len = length;
            float from = m_Time;
            float to = from + dt;
            int version = m_Version;
            if (to < len)
            {
                m_Time = to;
                Fire(from, to, false, target, version);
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
