// Stand-in for the Unity engine: TextMesh Pro's TMPro.TMP_Text, a text element's state: text, colour/alpha, font size and font
// material (an instance copied from the shared font material on first use, as TMP does). Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        static Material s_DefaultFontMaterial;

        [SerializeField] [TextArea(5, 10)] protected string m_text = "";
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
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

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public Material fontSharedMaterial
        {
            get { return m_sharedMaterial != null ? m_sharedMaterial : DefaultFontMaterial; }
            set
            {
                m_sharedMaterial = value;
                m_fontMaterial = null;
            }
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

        public void SetText(string sourceText, bool syncTextInputBox)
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
