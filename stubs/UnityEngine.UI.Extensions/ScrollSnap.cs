// Stand-in for Unity UI Extensions' UnityEngine.UI.Extensions.ScrollSnap (not rebuilt): the page is held and set at once, no swipe is read.
namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : MonoBehaviour
    {
        public delegate void PageSnapChange(int page);
        public event PageSnapChange onPageChange;

        // The page shown when the scene starts, as the scene sets it.
        public int StartingPage;

        int currentPage;

        void Start()
        {
            currentPage = StartingPage;
            ScrollToPage();
        }

        public int CurrentPage()
        {
            return currentPage;
        }

        public void ChangePage(int page)
        {
            currentPage = page;
            ScrollToPage();
            if (onPageChange != null)
            {
                onPageChange(page);
            }
        }

        // The snap scrolls its ScrollRect so the page shows (at once here, Unity eases there).
        void ScrollToPage()
        {
            ScrollRect scroll = GetComponent<ScrollRect>();
            if (scroll != null && scroll.content != null && scroll.content.childCount > 1)
            {
                scroll.horizontalNormalizedPosition = currentPage / (float)(scroll.content.childCount - 1);
            }
        }
    }
}
