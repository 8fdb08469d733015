// Stand-in for the Unity engine: UnityEngine.ParticleSystem, a playing flag: Play() starts it (and the particle
// systems below it), it stops by itself after `duration` game seconds unless `loop` is set, Stop() stops it.
// No particles exist; playOnAwake is not modelled (a system plays only when asked).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>Seconds one play lasts (Unity's main.duration).</summary>
        public float duration = 1f;
        /// <summary>Whether it plays until stopped (Unity's main.loop).</summary>
        public bool loop;

        float m_Elapsed;
        bool m_Playing;
        bool m_Paused;

        public bool isPlaying { get { return m_Playing; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }
        public float time { get { return m_Elapsed; } }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.m_Paused)
                    ps.m_Elapsed = 0f;
                ps.m_Paused = false;
                ps.m_Playing = true;
                EngineLoop.AddTicker(ps);
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.m_Playing)
                    ps.m_Paused = true;
                ps.m_Playing = false;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = false;
                ps.m_Paused = false;
                ps.m_Elapsed = 0f;
            }
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        internal override void EngineTick()
        {
            if (!m_Playing)
            {
                EngineLoop.RemoveTicker(this);
                return;
            }
            m_Elapsed += Time.deltaTime;
            if (!loop && m_Elapsed >= duration)
            {
                m_Playing = false;
                m_Elapsed = 0f;
                EngineLoop.RemoveTicker(this);
            }
        }

        internal override void OnCloned()
        {
            m_Playing = false;
            m_Paused = false;
            m_Elapsed = 0f;
        }
    }
}
