// Stand-in for the Unity engine: UnityEngine.AnimationCurve, keys interpolated with cubic Hermite splines
// using each key's tangents (an infinite tangent makes a step), clamped to the first/last key outside them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Curve = new List<Keyframe>(keys ?? new Keyframe[0]);
            m_Curve.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            int count = m_Curve.Count;
            if (count == 0)
                return 0f;
            if (count == 1 || time <= m_Curve[0].time)
                return m_Curve[0].value;
            // Outside the keys the value is always held at the first or last key, as Unity's
            // default ClampForever wrap gives; this stub has no preWrapMode or postWrapMode to
            // change that.
            if (time >= m_Curve[count - 1].time)
                return m_Curve[count - 1].value;
            int i = 0;
            while (i < count - 2 && time >= m_Curve[i + 1].time)
                i++;
            Keyframe k0 = m_Curve[i], k1 = m_Curve[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
