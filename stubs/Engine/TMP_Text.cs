// Stand-in for the Unity engine: TextMesh Pro's TMPro.TMP_Text, a text element's state: text and font
// material (an instance copied from the shared font material on first use, as TMP does). Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        static Material s_DefaultFontMaterial;

        [SerializeField] protected string m_text = "";
        [SerializeField] protected Material m_sharedMaterial;
        protected Material m_fontMaterial;

        static Material DefaultFontMaterial
        {
            get
            {
                if (s_DefaultFontMaterial == null)
                    s_DefaultFontMaterial = new Material(Shader.Find("TextMeshPro/Distance Field")) { name = "LiberationSans SDF Material" };
                return s_DefaultFontMaterial;
            }
        }

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        Material fontSharedMaterial
        {
            get { return m_sharedMaterial != null ? m_sharedMaterial : DefaultFontMaterial; }
        }

        public virtual Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                {
                    m_fontMaterial = new Material(fontSharedMaterial);
                    m_fontMaterial.name += " (Instance)";
                }
                return m_fontMaterial;
            }
            set
            {
                m_fontMaterial = value;
                m_sharedMaterial = value;
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public virtual void UpdateMeshPadding()
        {
            // TMP recomputes the glyph mesh padding for the material's outline/underlay here; the stand-in
            // builds no mesh, so there is nothing to recompute.
        }
    }
}
