// Stand-in for the Unity engine: UnityEngine.Video.VideoClip, a video asset known by its name and length in
// seconds (the stand-in's constructor sets both; there are no frames).
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        readonly double m_Length;

        public VideoClip(string name, double length)
        {
            m_Name = name ?? "";
            m_Length = length;
        }

        public double length
        {
            get { return m_Length; }
        }
    }
}
