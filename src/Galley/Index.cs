/*
 * Builds and drives the gallery's table of contents. SetIndex, called by Book, creates one
 * clickable PageTitle per page, grouped under chapter nodes, with ??? for pages at or beyond the
 * reachable count. Update shows the panel only while the mouse is in the left strip of the screen,
 * hides it while the book is zoomed, and scrolls it with the vertical axis.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Galley
{
    public class Index : MonoBehaviour
    {
        [SerializeField]
        private GameObject nodePrefab = null;
        [SerializeField]
        private GameObject pageTitlePrefab = null;
        [SerializeField]
        private RectTransform indexUI = null;
        [SerializeField]
        private RectTransform scrollContent = null;
        [SerializeField]
        private Scrollbar scrollBar = null;
        /// <summary>
        /// Fraction of the viewport width from the left: pointer x below this shows the index.
        /// </summary>
        [SerializeField]
        private float x = 0.21875f;

        /// <summary>
        /// Maps each chapter name (the text before the /) to the container holding its page
        /// entries. A chapter's node is created on its first page.
        /// </summary>
        private Dictionary<string, RectTransform> chapters = new Dictionary<string, RectTransform>();
        private bool? prePointerIn = null;
        private Book book = null;

        public void SetIndex(List<PageInfo> info, int count, Book book)
        {
            // The panel is on while the entries are built and turned off afterwards, so it starts
            // hidden.
            indexUI.gameObject.SetActive(true);

            int currentIndex = 0;
            foreach (var i in info)
            {
                string[] titles = i.title.Split('/');
                if (currentIndex < count)
                {
                    var tmp = Instantiate(pageTitlePrefab).GetComponent<PageTitle>();
                    // titles[1] requires every title to contain a /.
                    tmp.GetComponentInChildren<Text>().text = titles[1];
                    tmp.SetClickEvent(currentIndex, book);
                    if (!chapters.ContainsKey(titles[0]))
                    {
                        RectTransform node = Instantiate(nodePrefab).GetComponent<RectTransform>();
                        node.SetParent(scrollContent, false);
                        node.GetChild(0).GetComponentInChildren<Text>().text = titles[0];
                        chapters.Add(titles[0], node.GetChild(1).GetComponent<RectTransform>());
                    }
                    tmp.transform.SetParent(chapters[titles[0]], false);
                }
                else
                {
                    // Locked pages still get click events, and Book.MoveToIndex rejects them. A
                    // chapter first met on a locked page gets a ??? label.
                    var tmp = Instantiate(pageTitlePrefab).GetComponent<PageTitle>();
                    tmp.GetComponentInChildren<Text>().text = "???";
                    tmp.SetClickEvent(currentIndex, book);
                    if (!chapters.ContainsKey(titles[0]))
                    {
                        RectTransform node = Instantiate(nodePrefab).GetComponent<RectTransform>();
                        node.SetParent(scrollContent, false);
                        node.GetChild(0).GetComponentInChildren<Text>().text = "???";
                        chapters.Add(titles[0], node.GetChild(1).GetComponent<RectTransform>());
                    }
                    tmp.transform.SetParent(chapters[titles[0]], false);
                }
                ++currentIndex;
            }

            indexUI.gameObject.SetActive(false);
        }

        void Start()
        {
            book = GetComponent<Book>();
        }

        void Update()
        {
            if (book.isZooming)
            {
                // Forcing false while zoomed makes the next unzoomed frame with the pointer in the
                // strip count as a change, which reopens the panel.
                prePointerIn = false;
                indexUI.gameObject.SetActive(prePointerIn.Value);
                return;
            }
            Vector3 p = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            bool pointerIn = p.x < x;
            // Toggles only on a change, or on the first frame while prePointerIn is still null.
            if (prePointerIn == null || pointerIn != prePointerIn.Value)
            {
                prePointerIn = pointerIn;
                indexUI.gameObject.SetActive(prePointerIn.Value);
            }

            if (!indexUI.gameObject.activeSelf)
            {
                return;
            }
            float axisV = Input.GetAxisRaw("Vertical");
            // Full vertical input moves the scrollbar by 0.1 per frame.
            scrollBar.value += (axisV) * 0.1f;
        }
    }
}
