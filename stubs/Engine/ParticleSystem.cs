// Stand-in for the Unity engine: UnityEngine.ParticleSystem, a playing flag: Play() starts it (and the particle
// systems below it), it stops by itself after one second of game time (Unity's default main.duration), Stop()
// stops it. No particles exist; playOnAwake is not modelled (a system plays only when asked).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        const float DURATION = 1f;

        float m_Elapsed;
        bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_Elapsed = 0f;
                ps.m_Playing = true;
                EngineLoop.AddTicker(ps);
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_Playing = false;
                ps.m_Elapsed = 0f;
            }
        }

        internal override void EngineTick()
        {
            if (!m_Playing)
            {
                EngineLoop.RemoveTicker(this);
                return;
            }
            m_Elapsed += Time.deltaTime;
            if (m_Elapsed >= DURATION)
            {
                m_Playing = false;
                m_Elapsed = 0f;
                EngineLoop.RemoveTicker(this);
            }
        }

        internal override void OnCloned()
        {
            m_Playing = false;
            m_Elapsed = 0f;
        }
    }
}
