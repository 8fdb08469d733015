// Stand-in for the Unity engine: UnityEngine.Video.VideoPlayer: Play() runs the clip for its length in
// (unscaled) game time, then stops. Nothing is decoded or shown. As with playOnAwake, the clip starts when the
// player is enabled.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        [SerializeField] VideoClip m_Clip;
        bool m_Playing;
        double m_Time;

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
                m_Time = 0;
            }
        }

        public bool isPlaying { get { return m_Playing; } }
        double length { get { return m_Clip != null ? m_Clip.length : 0.0; } }

        public void Play()
        {
            if (m_Clip == null || m_Playing)
                return;
            m_Playing = true;
            EngineLoop.AddTicker(this);
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0;
        }

        internal override void OnEngineEnable()
        {
            if (m_Clip != null)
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
            m_Playing = false;
            m_Time = 0;
            EngineLoop.RemoveTicker(this);
        }

        internal override void OnCloned()
        {
            m_Playing = false;
            m_Time = 0;
        }
    }
}
