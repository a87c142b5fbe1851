// Stand-in for the Unity engine's UI: Graphic and the graphics built on it (Image, RawImage, Text).
// Nothing is drawn; each holds its colour, texture or text. The host's `screen` line prints the
// active texts.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}
