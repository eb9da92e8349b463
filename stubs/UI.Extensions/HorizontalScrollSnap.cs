// Stand-in for Unity UI Extensions' HorizontalScrollSnap (headless): page changes by call; nothing scrolls.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : ScrollSnapBase
    {
        public void PreviousScreen()
        {
            if (_currentPage > 0)
            {
                _currentPage--;
            }
        }
    }
}
