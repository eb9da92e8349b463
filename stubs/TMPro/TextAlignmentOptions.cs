// Stand-in for TextMesh Pro's TextAlignmentOptions (the values called).
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Center = 514
    }
}
