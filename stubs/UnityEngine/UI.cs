// Stand-in for the game engine (not the engine itself): CanvasGroup and the UI components
// (namespace UnityEngine.UI). They keep the values the scripts set, clamped where the engine clamps.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float m_alpha = 1f;
        public float alpha { get => m_alpha; set => m_alpha = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        float m_fill = 1f;
        public float fillAmount { get => m_fill; set => m_fill = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Toggle : Behaviour
    {
        /// <summary>
        /// Setting isOn here only stores the flag, unlike Unity, where the setter also fires the
        /// toggle's onValueChanged event when the value changes.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Slider : Behaviour
    {
        float m_min, m_max = 1f, m_value;
        public float minValue { get => m_min; set { m_min = value; this.value = m_value; } }
        public float maxValue { get => m_max; set { m_max = value; this.value = m_value; } }
        public float value { get => m_value; set => m_value = Mathf.Clamp(value, m_min, m_max); }
    }

    public class Scrollbar : Behaviour
    {
        float m_value;
        public float value { get => m_value; set => m_value = Mathf.Clamp01(value); }
    }

    public class ScrollRect : Behaviour
    {
        public Scrollbar verticalScrollbar { get; set; }
    }

    public class GridLayoutGroup : Behaviour { }

    public class Outline : Behaviour { }
}
