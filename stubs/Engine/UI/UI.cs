// Stand-in for UnityEngine.UI: Graphic, MaskableGraphic, Text, Image, RawImage, Selectable, Button,
// InputField, ColorBlock and HorizontalLayoutGroup. Nothing is drawn; each element keeps its values
// (text, sprite, colour, fill...) so the host can print the screen and tests can read it.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public struct ColorBlock
    {
        public Color disabledColor { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        Image targetImage;

        public bool interactable { get; set; } = true;
        // The button's own Image unless another is set, as the engine's target graphic.
        public Image image { get { return targetImage ?? GetComponent<Image>(); } set { targetImage = value; } }
        public ColorBlock colors { get; set; } = new ColorBlock { disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f) };
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        public string text { get; set; } = "";
        public ContentType contentType { get; set; }
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }
}
