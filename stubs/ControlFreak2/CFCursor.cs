// Stand-in for ControlFreak2's CFCursor: whether the pointer is shown (a desktop cursor is, until the host hides it).
namespace ControlFreak2
{
    public static class CFCursor
    {
        public static bool visible { get; set; } = true;
    }
}
