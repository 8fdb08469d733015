// Stand-in for the Unity engine: UnityEngine.Camera, a camera's settings; nothing is rendered. World x,y map
// straight to screen pixels (z is kept). Camera.main is the first enabled camera tagged "MainCamera" or
// named "Main Camera", else the first enabled camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in EngineLoop.FindAll(typeof(Camera), false))
                {
                    Camera cam = (Camera)o;
                    if (!cam.enabled)
                        continue;
                    if (cam.gameObject.CompareTag("MainCamera") || cam.gameObject.name == "Main Camera")
                        return cam;
                    if (first == null)
                        first = cam;
                }
                return first;
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }
}
