// Stand-in for TextMesh Pro's TextMeshProUGUI (headless): a UI text that holds its state; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
