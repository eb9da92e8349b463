// Stand-in for Unity UI Extensions' ScrollSnapBase (headless): the current page of a paged scroll view; nothing scrolls.

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnapBase : MonoBehaviour
    {
        public int StartingScreen;
        public int _currentPage;

        public int CurrentPage
        {
            get { return _currentPage; }
        }

        private void Awake()
        {
            _currentPage = StartingScreen;
        }
    }
}
