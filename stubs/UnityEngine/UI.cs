// Stand-ins for UnityEngine.UI (Graphic, Image, RawImage, Text, Selectable, Button, Slider, ScrollRect, CanvasScaler, Shadow, Outline) and TextAnchor. Nothing is drawn or laid out: the components hold their values.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        static Material s_DefaultGraphicMaterial;
        Material m_Material;

        public static Material defaultGraphicMaterial =>
            s_DefaultGraphicMaterial != null ? s_DefaultGraphicMaterial : (s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default")));

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        // With none set, the shared default material, as in Unity.
        public Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set => m_Material = value; }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public TextAnchor alignment { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float m_Value;

        /// <summary>
        /// Changing minValue or maxValue here leaves value as it was until it is set again, while
        /// Unity re-clamps value to the new range at once.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class ScrollRect : MonoBehaviour
    {
        /// <summary>
        /// Only kept as set here, while Unity derives it from the content and viewport bounds.
        /// </summary>
        public float verticalNormalizedPosition { get; set; }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }
}
