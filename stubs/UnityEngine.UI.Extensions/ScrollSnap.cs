// Stand-in for Unity UI Extensions' UnityEngine.UI.Extensions.ScrollSnap (not rebuilt): the page is held and set at once, no swipe is read.
namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : MonoBehaviour
    {
        public delegate void PageSnapChange(int page);
        public event PageSnapChange onPageChange;

        // The page the scene sets to start on.
        public int startingPage;

        int currentPage;

        void Start()
        {
            ScrollTo(startingPage);
        }

        public int CurrentPage()
        {
            return currentPage;
        }

        public void ChangePage(int page)
        {
            ScrollTo(page);
            if (onPageChange != null)
            {
                onPageChange(page);
            }
        }

        // The snap scrolls its ScrollRect so the page shows (at once here, Unity eases there).
        void ScrollTo(int page)
        {
            currentPage = page;
            ScrollRect scroll = GetComponent<ScrollRect>();
            if (scroll != null && scroll.content != null && scroll.content.childCount > 1)
            {
                scroll.horizontalNormalizedPosition = page / (float)(scroll.content.childCount - 1);
            }
        }
    }
}
