// Stand-in for the Unity engine: UnityEngine.UI.Slider, a value kept between 0 (its minimum) and maxValue.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            m_Value = m_MaxValue >= 0f ? Mathf.Clamp(input, 0f, m_MaxValue) : Mathf.Clamp(input, m_MaxValue, 0f);
        }
    }
}
