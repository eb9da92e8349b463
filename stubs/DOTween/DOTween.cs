// Stand-in for the DG.Tweening namespace of DOTween: the project only imports it (no tween is called).
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
