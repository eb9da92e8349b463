// Stand-in for TextMesh Pro's TextMeshPro (headless): a world-space text that holds its state; nothing is drawn.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
