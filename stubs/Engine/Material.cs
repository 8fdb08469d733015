// Stand-in for the Unity engine: UnityEngine.Material, a shader's named colour and float properties (set and
// read by name or Shader.PropertyToID id); new Material(other) copies them. Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        static readonly int ID_COLOR = Shader.PropertyToID("_Color");

        Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            m_Name = shader != null ? shader.name : "";
            m_Colors[ID_COLOR] = Color.white;
        }

        public Material(Material source)
        {
            if (source == null)
                return;
            shader = source.shader;
            m_Name = source.m_Name;
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
            m_Floats = new Dictionary<int, float>(source.m_Floats);
        }

        public Color color
        {
            get { return GetColor(ID_COLOR); }
            set { SetColor(ID_COLOR, value); }
        }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return m_Colors.ContainsKey(nameID) || m_Floats.ContainsKey(nameID); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_Colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return m_Colors.TryGetValue(nameID, out Color c) ? c : new Color(0f, 0f, 0f, 0f); }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return m_Floats.TryGetValue(nameID, out float f) ? f : 0f; }
    }
}
