// Stand-in for UnityEngine.UI's RawImage (headless): a Graphic that holds its colour; nothing is drawn.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
    }
}
