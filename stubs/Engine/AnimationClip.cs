// Stand-in for the Unity engine: UnityEngine.AnimationClip, a clip's name, length (settable in the stand-in,
// as there are no curves to measure) and events kept in time order.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null)
                return;
            // In time order; events at the same time keep the order they were added in.
            int i = m_Events.Count;
            while (i > 0 && m_Events[i - 1].time > evt.time)
                i--;
            m_Events.Insert(i, evt);
        }

        internal List<AnimationEvent> EventList
        {
            get { return m_Events; }
        }
    }
}
