/*
 * Runs a page-turning gallery book. ReadText parses page entries from a text asset, splices in
 * story pages from Data.story (masked for chapters beyond the player's progress) and derives the
 * reachable page count from the collection rate. Start then hands the page list to the sibling
 * Index to build the contents and shows page 0. Move and MoveToIndex start TurnPages, which flips
 * one page at a time with two PageMoving rotations, while isMoving blocks overlapping turns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Collection;
using UnityEngine;
using UnityEngine.UI;

namespace Galley
{
    /// <summary>
    /// Page built from a title in the form chapter/page, a Resources sprite key and body text. The
    /// body is prefixed with a green-coloured header line made of the title parts separated by
    /// spaces.
    /// </summary>
    public class PageInfo
    {
        public PageInfo(string title, string figureKey, string txt)
        {
            this.title = title;
            figure = Resources.Load<Sprite>(figureKey);
            string[] titles = title.Split('/');
            string chapter = "<color=green>";
            foreach (var t in titles)
            {
                chapter += t + " ";
            }
            chapter += "</color>\n";
            text = chapter + txt;
        }
        public string title { get; set; }
        public Sprite figure { get; set; }
        public string text { get; set; }
    }

    [RequireComponent(typeof(Index))]
    public class Book : MonoBehaviour
    {
        /// <summary>
        /// Static halves plus the moving halves (mleft, mright) that rotate during a turn. Start
        /// takes each one's first child as its figure image or text component.
        /// </summary>
        [SerializeField]
        private RectTransform left = null;
        [SerializeField]
        private RectTransform right = null;
        [SerializeField]
        private RectTransform mleft = null;
        [SerializeField]
        private RectTransform mright = null;
        [SerializeField]
        private Image zoomImage = null;

        [SerializeField]
        private TextAsset pageInfoText = null;
        /// <summary>
        /// Nominal duration of a turn. TurnPages splits it over the pages flipped, but never goes
        /// below deltaTimeMin per half-turn.
        /// </summary>
        [SerializeField]
        private float movingTime = 1.0f;
        [SerializeField]
        private float deltaTimeMin = 0.1f;

        private List<PageInfo> pages = new List<PageInfo>();

        public bool isMoving { get; private set; }
        private int pageIndex = 0;
        /// <summary>
        /// Exclusive upper bound on reachable page indices, set by ReadText from the collection
        /// rate.
        /// </summary>
        private int maxIndex;
        private Image leftPage = null;
        private Image movingLeftPage = null;
        private HyphenationJpn rightPage = null;
        private HyphenationJpn movingRightPage = null;

        /// <summary>
        /// Relative turn by add pages, where a negative value goes back. It is ignored while a turn
        /// is running, so repeated calls never overlap.
        /// </summary>
        public void Move(int add)
        {
            if (isMoving)
            {
                return;
            }
            StartCoroutine(TurnPages(add));
        }

        /// <summary>
        /// Absolute jump used by the index entries. A target equal to the current page, or at or
        /// past maxIndex, does nothing; otherwise the difference becomes a relative Move.
        /// </summary>
        public void MoveToIndex(int index)
        {
            if (pageIndex == index)
            {
                return;
            }
            if (maxIndex <= index)
            {
                return;
            }
            Move(index - pageIndex);
        }

        public bool isZooming
        {
            get
            {
                return zoomImage.transform.parent.gameObject.activeSelf;
            }
        }

        public void ZoomImage(bool value)
        {
            zoomImage.transform.parent.gameObject.SetActive(value);
        }

        private Dictionary<string, int> keys = new Dictionary<string, int>();
        private Index ccIndex = null;
        void Start()
        {
            leftPage = left.GetChild(0).GetComponent<Image>();
            movingLeftPage = mleft.GetChild(0).GetComponent<Image>();
            rightPage = right.GetChild(0).GetComponent<HyphenationJpn>();
            movingRightPage = mright.GetChild(0).GetComponent<HyphenationJpn>();
            ccIndex = GetComponent<Index>();

            // ReadText must run before SetIndex and the first page display, because it fills pages
            // and maxIndex. Showing pages[0] needs at least one page.
            pages.Clear();
            ReadText();
            ccIndex.SetIndex(pages, maxIndex, this);

            pageIndex = 0;
            rightPage.GetText(pages[pageIndex].text);
            leftPage.sprite = pages[pageIndex].figure;
            zoomImage.sprite = pages[pageIndex].figure;

            mleft.gameObject.SetActive(false);
            mright.gameObject.SetActive(false);
        }

        private IEnumerator TurnPages(int add)
        {
            // A zero step ends before isMoving is set, so Root can call Move(0) every idle frame
            // harmlessly.
            if (add == 0)
            {
                yield break;
            }

            isMoving = true;

            // Time per half-turn is movingTime / |add| / 2, clamped to deltaTimeMin..movingTime.
            // With movingTime 1, one page gets 0.5 s per half, while ten pages would get 0.05 and
            // are raised to the 0.1 minimum.
            float dt = movingTime / Mathf.Abs(add);
            dt /= 2.0f;
            dt = Mathf.Clamp(dt, deltaTimeMin, movingTime);

            if (0 < add)
            {
                for (int i = 0; i < add; i++)
                {
                    // Stops at the last reachable page, so pageIndex + 1 stays below maxIndex.
                    if (pageIndex + 1 >= maxIndex)
                    {
                        break;
                    }

                    AudioManager.Instance.PlaySE("page");

                    // Forward flip: the moving right half shows the current text and folds from 0
                    // to 90 degrees, revealing the next text underneath. Then the moving left half
                    // shows the new figure, unfolding from -90 to 0 over the old one, and finally
                    // the static left takes the new figure.
                    movingRightPage.GetText(pages[pageIndex].text);
                    rightPage.GetText(pages[pageIndex + 1].text);
                    zoomImage.sprite = pages[pageIndex + 1].figure;
                    yield return StartCoroutine(PageMoving(mright, 0.0f, 90.0f, dt));
                    ++pageIndex;
                    movingLeftPage.sprite = pages[pageIndex].figure;
                    leftPage.sprite = pages[pageIndex - 1].figure;

                    yield return StartCoroutine(PageMoving(mleft, -90.0f, 0.0f, dt));
                    leftPage.sprite = pages[pageIndex].figure;
                }
            }
            else
            {
                for (int i = 0; i < -add; i++)
                {
                    if (pageIndex - 1 < 0)
                    {
                        break;
                    }

                    AudioManager.Instance.PlaySE("page");

                    // Backward flip mirrors the forward one: the left half folds away to reveal
                    // the previous figure, then the moving right half unfolds with the new current
                    // text over the old one. Finally, the static right takes the new current text.
                    movingLeftPage.sprite = pages[pageIndex].figure;
                    leftPage.sprite = pages[pageIndex - 1].figure;
                    zoomImage.sprite = pages[pageIndex - 1].figure;
                    yield return StartCoroutine(PageMoving(mleft, 0.0f, -90.0f, dt));
                    --pageIndex;
                    movingRightPage.GetText(pages[pageIndex].text);
                    rightPage.GetText(pages[pageIndex + 1].text);

                    yield return StartCoroutine(PageMoving(mright, 90.0f, 0.0f, dt));
                    rightPage.GetText(pages[pageIndex].text);
                }
            }

            isMoving = false;
        }

        private IEnumerator PageMoving(RectTransform movingPage, float startAngle, float endAngle, float dt)
        {
            // Rotates the page about the vertical axis from startAngle to endAngle over dt
            // seconds, then resets the rotation and hides the page. A dt below eps forces rate to
            // 2, so the loop ends at once instead of dividing by a near-zero time.
            float eps = 0.001f;
            movingPage.gameObject.SetActive(true);
            movingPage.rotation = Quaternion.identity;
            float timer = 0.0f;
            while (true)
            {
                timer += Time.deltaTime;
                float rate = 2.0f;
                if (eps <= dt)
                {
                    rate = timer / dt;
                }
                if (rate >= 1.0f)
                {
                    break;
                }
                rate = Mathf.Clamp01(rate);
                float angle = Mathf.Lerp(startAngle, endAngle, rate);
                movingPage.rotation = Quaternion.AngleAxis(angle, Vector3.up);
                yield return null;
            }

            movingPage.rotation = Quaternion.identity;
            movingPage.gameObject.SetActive(false);
        }

        void ReadText()
        {
            if (pageInfoText == null)
            {
                pageInfoText = Resources.Load<TextAsset>("galley");
            }
            // Lines starting with # are skipped, as are empty lines, which include those left by
            // splitting CRLF on both characters. A line starting with ! closes the previous entry,
            // which is kept only if title, figure key and text are all non-empty. That line minus
            // its first character becomes the new title, the next line the figure key, and all
            // later lines the body, with literal backslash-n turned into line breaks.
            string[] texts = pageInfoText.text.Split('\r', '\n');
            int current = 0;
            string title = string.Empty;
            string figureKey = string.Empty;
            string text = string.Empty;
            foreach (var t in texts)
            {
                if (t.StartsWith("#"))
                {
                    continue;
                }
                if (t == string.Empty)
                {
                    continue;
                }
                if (t.StartsWith("!"))
                {
                    if (title != string.Empty && figureKey != string.Empty && text != string.Empty)
                    {
                        pages.Add(new PageInfo(title, figureKey, text));
                    }
                    current = 0;
                    title = string.Empty;
                    figureKey = string.Empty;
                    text = string.Empty;
                }

                switch (current)
                {
                    case 0:
                        title = t.Substring(1);
                        ++current;
                        break;
                    case 1:
                        figureKey = t;
                        ++current;
                        break;
                    case 2:
                        text += t.Replace("\\n", "\n") + "\n";
                        break;
                }
            }

            // Flushes the last entry, which has no following ! line to close it.
            if (title != string.Empty && figureKey != string.Empty && text != string.Empty)
            {
                pages.Add(new PageInfo(title, figureKey, text));
            }


            // Story progress is the number of positive combo records. Chapter i is shown in full
            // only when i is at most that count: with two positive combos, chapters 0 to 2 are
            // open and chapter 3 is masked.
            int storyRank = Data.save.combos.Count(x => (x > 0));
            List<PageInfo> storyInfo = new List<PageInfo>();
            for (int i = 0; i < 4; ++i)
            {
                for (int j = 0; j < Data.story.GetCount(i); ++j)
                {
                    var info = Data.story.GetStoryInfo(i, j);
                    PageInfo pageInfo = new PageInfo(info.title, info.figure.name, info.text);
                    // A masked page keeps the chapter part of its title but gets ??? as its page
                    // name, empty text and the Title sprite.
                    if (i > storyRank)
                    {
                        var titles = info.title.Split('/');
                        pageInfo.title = titles[0] + "/???";
                        pageInfo.text = string.Empty;
                        pageInfo.figure = Resources.Load<Sprite>("Title");
                    }
                    storyInfo.Add(pageInfo);
                }
            }
            // Story pages go right after the first nine file entries, which requires the file to
            // have yielded at least nine pages.
            pages.InsertRange(9, storyInfo);

            // The percent label uses the raw rate. Dividing by 0.9 means 90 percent collection
            // unlocks every page, because Mathf.Lerp clamps its factor to 0..1. For example, a
            // rate of 0.45 becomes 0.5, so maxIndex lies halfway between the always-open count
            // (nine plus the story pages) and the total.
            float collectionRate = GetCollectionRate();
            rateValue.text = string.Format("{0} %", Mathf.RoundToInt(collectionRate * 100.0f));
            collectionRate /= 0.90f;
            maxIndex = (int)Mathf.Lerp(storyInfo.Count + 9, pages.Count, collectionRate);
        }

        [SerializeField]
        private Text rateValue;

        ///<summary>図鑑コンプリート率取得</summary>
        public float GetCollectionRate()
        {
            // Rebuilds the key-to-mode-mask lookup from the save. ToDictionary throws on duplicate
            // keys.
            keys = Data.save.collections.ToDictionary(x => x.key, x => x.mode);
            int collected = 0;
            int total = 0;
            // For each mode bit 2^i below MODE.NUM, explanations with that bit add to total. Those
            // whose key appears in the collections with the same bit also add to collected.
            for (int i = 0; i < (int)DataGlobal.MODE.NUM; ++i)
            {
                int mode = (int)Mathf.Pow(2, i);
                collected += Data.save.explanations.Where(x => (!((x.mode & mode) == 0))).Where(x => keys.ContainsKey(x.key) && (keys[x.key] & mode) != 0).Count();
                total += Data.save.explanations.Where(x => (!((x.mode & mode) == 0))).Count();
            }
            // Returns 1 when nothing is missing, including when total is 0, which also avoids
            // dividing by zero.
            float rate = 1.0f;
            if (collected < total)
            {
                rate = (float)collected / (float)total;
                rate = Mathf.Clamp01(rate);
            }
            return rate;
        }
    }
}
