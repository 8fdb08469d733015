// Stand-in for the Unity engine: UnityEngine.Camera, a camera's settings; nothing is rendered. World x,y map
// straight to screen pixels (z is kept). Camera.main is the first enabled camera named "Main Camera", else
// the first enabled camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;

        // Enabled cameras of the scene in creation order (kept by OnEnable/OnDisable).
        static readonly List<Camera> s_Enabled = new List<Camera>();

        public static Camera main
        {
            get
            {
                foreach (Camera cam in s_Enabled)
                    if (cam.gameObject.name == "Main Camera")
                        return cam;
                return s_Enabled.Count > 0 ? s_Enabled[0] : null;
            }
        }

        internal override void OnEngineEnable()
        {
            int i = s_Enabled.Count;
            while (i > 0 && s_Enabled[i - 1].m_InstanceId > m_InstanceId)
                i--;
            s_Enabled.Insert(i, this);
        }

        internal override void OnEngineDisable()
        {
            s_Enabled.Remove(this);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }
}
