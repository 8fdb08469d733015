// Stand-in for the Unity engine: UnityEngine.Video.VideoPlayer: Play() runs the clip for its length in
// (unscaled) game time, then stops and raises loopPointReached (or starts over when isLooping). Nothing is
// decoded or shown; the player is always prepared. playOnAwake starts the clip when the player is enabled.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public event EventHandler started;

        [SerializeField] VideoClip m_Clip;
        bool m_Playing;
        bool m_Paused;
        double m_Time;

        public bool playOnAwake = true;
        public bool isLooping;
        public Camera targetCamera;

        public VideoClip clip
        {
            get { return m_Clip; }
            set
            {
                if (ReferenceEquals(m_Clip, value))
                    return;
                m_Clip = value;
                m_Playing = false;
                m_Paused = false;
                m_Time = 0;
            }
        }

        public bool isPlaying { get { return m_Playing; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isPrepared { get { return true; } }
        public double length { get { return m_Clip != null ? m_Clip.length : 0.0; } }

        public double time
        {
            get { return m_Time; }
            set { m_Time = value < 0 ? 0 : value; }
        }

        public void Prepare()
        {
            // Always prepared: nothing to decode.
        }

        public void Play()
        {
            if (m_Clip == null || m_Playing)
                return;
            m_Playing = true;
            m_Paused = false;
            EngineLoop.AddTicker(this);
            started?.Invoke(this);
        }

        public void Pause()
        {
            if (!m_Playing)
                return;
            m_Playing = false;
            m_Paused = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0;
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake && m_Clip != null)
                Play();
        }

        internal override void OnEngineDisable()
        {
            Stop();
        }

        internal override void EngineTick()
        {
            if (!m_Playing)
            {
                EngineLoop.RemoveTicker(this);
                return;
            }
            m_Time += Time.unscaledDeltaTime;
            if (m_Time < length)
                return;
            if (isLooping)
            {
                m_Time = length > 0 ? m_Time % length : 0;
                loopPointReached?.Invoke(this);
                return;
            }
            m_Playing = false;
            m_Time = 0;
            EngineLoop.RemoveTicker(this);
            loopPointReached?.Invoke(this);
        }

        internal override void OnCloned()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0;
        }
    }
}
