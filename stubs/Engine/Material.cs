// Stand-in for the Unity engine: UnityEngine.Material, a shader's named colour and float properties (set
// by name or Shader.PropertyToID id); new Material(other) copies them. Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            m_Name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            if (source == null)
                return;
            m_Name = source.m_Name;
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
            m_Floats = new Dictionary<int, float>(source.m_Floats);
        }

        public void SetColor(int nameID, Color value) { m_Colors[nameID] = value; }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }
    }
}
