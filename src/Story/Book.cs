/*
 * Animates a two-page storybook built from UI rectangles, turning leaves by rotating them about
 * the Y axis and typing page text in letter by letter. Start lays out the page list as four blank
 * entries, then every story index, then four more blanks. pageIndex walks this list, with -1
 * meaning closed at the front cover and pages.Count meaning closed at the back. Callers set bounds
 * with InitBook and then ask for turns with SetBook, which runs MovePages. That coroutine chains
 * Open, Close and PageMoving, keeping isMoving and curState set so Skip can jump any running
 * animation to its end state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Story
{
    public class Book : MonoBehaviour
    {
        [SerializeField]
        private float movingTime = 1.0f;
        [SerializeField]
        private float deltaTimeMin = 0.1f;
        /// <summary>
        /// Entries are story indices, or -1 for a blank page. The list is only filled in Start, so
        /// InitBook and turns must come after it.
        /// </summary>
        private List<int> pages = new List<int>();
        /// <summary>
        /// Holds the page indices whose text has already been shown in full. A forward turn onto a
        /// page not listed types its text in and then adds the page here, while a listed page
        /// appears at once.
        /// </summary>
        private List<int> oldIndex = new List<int>();
        // ページをめくる際にかかる時間を設定するための関数
        private Func<int, float> pageDt = (x) =>
        {
            // The argument is a pageIndex. -1 gives 0.5, the leading blanks 0 to 3 give 0.2, story
            // pages give 0.5, and the trailing blanks and beyond give 0.2. Callers halve and clamp
            // the result, so pageDt(5) = 0.5 becomes 0.25 s per half-turn.
            float dt = 0.5f;
            // めくる最中を表しているならめくる時間は0.2秒, それ以外は0.5秒
            if (x < 0)
                dt = 0.5f;
            else if (x < 4)
                dt = 0.2f;
            else if (x < Data.story.Length + 4)
                dt = 0.5f;
            else
                dt = 0.2f;
            return dt;
        };
        // n番目に(s)文字ずつ表示される時間の計算用の関数
        private Func<int, float> letterDt = (x) =>
        {
            // Every letter waits the same 0.05 s whatever the argument, so a 40-letter page takes
            // 2 s to type.
            return 0.05f;
        };

        [SerializeField]
        private RectTransform left;
        [SerializeField]
        private RectTransform right;
        [SerializeField]
        private RectTransform mleft;
        [SerializeField]
        private RectTransform mright;
        [SerializeField]
        private RectTransform[] leftBackPages;
        [SerializeField]
        private RectTransform[] rightBackPages;
        [SerializeField]
        private RectTransform backCenter;
        [SerializeField]
        private Image finImage;

        private int pageIndex = -1;
        private int pageIndexMax;
        private int pageIndexMin;
        /// <summary>
        /// This is the page the running turn will land on, and Skip snaps to it.
        /// </summary>
        private int lastIndex;

        private Image leftPage;
        private Image movingLeftPage;
        private HyphenationJpn rightPage;
        private HyphenationJpn movingRightPage;

        [SerializeField]
        private Color backPageColor = Color.cyan;

        public bool isMoving { get; private set; }    // 移動中はtrue

        public bool isMax
        {
            get
            {
                return pageIndex == pageIndexMax;
            }
        }

        public bool isMin
        {
            get
            {
                return pageIndex == pageIndexMin;
            }
        }

        /// <summary>
        /// Ends a running animation at once by stopping every coroutine and putting the book in the
        /// state that animation would have reached. It does nothing while the book is idle. For a
        /// turn, the page is shown with its full text, so a page still being typed appears
        /// complete.
        /// </summary>
        public void Skip()
        {
            if (!isMoving)
                return;
            isMoving = false;
            StopAllCoroutines();
            switch(curState)
            {
                case STATE.MOVE:
                    lastIndex = Mathf.Clamp(lastIndex, pageIndexMin, pageIndexMax);
                    SetPage(Data.story.GetStoryInfo(pages[lastIndex]));
                    pageIndex = lastIndex;
                    break;
                case STATE.OPEN:
                    FinishOpen();
                    pageIndex = pageIndexMin;
                    lastIndex = pageIndex;
                    SetPage(Data.story.GetStoryInfo(pages[pageIndex]));
                    break;
                case STATE.CLOSE:
                    // Close only runs when turning past the last page, so the book now lies
                    // closed at its back cover, as when the turn runs to its end.
                    FinishClose();
                    pageIndex = pages.Count;
                    break;
            }
            // Marks the landed page as seen so that coming back to it later does not type it
            // again.
            if (!oldIndex.Contains(pageIndex))
                oldIndex.Add(pageIndex);
            curState = STATE.NONE;
        }

        public void SetBook(int add)
        {
            SetBook(add, false);
        }

        /// <summary>
        /// Ignored while an animation runs. Unless force is set, the step count is clamped so the
        /// turn stays inside the bounds given to InitBook.
        /// </summary>
        public void SetBook(int add, bool force)
        {
            if (isMoving) return;
            StartCoroutine(MovePages(add, force));
        }

        /// <summary>
        /// Puts the book straight into a state without animation. An index below zero leaves it
        /// closed at the front, and one at or past pages.Count leaves it closed at the back.
        /// Otherwise the index is clamped into min..max and every page from min up to it counts as
        /// read, e.g. min 4 and index 7 give oldIndex [4, 5, 6, 7].
        /// </summary>
        public void InitBook(int index, int min, int max)
        {
            StopAllCoroutines();
            this.pageIndexMax = max;
            this.pageIndexMin = min;
            isMoving = false;
            if (index < 0)
            {
                pageIndex = -1;
                InitOpen();
            }
            else if(index >= pages.Count)
            {
                pageIndex = pages.Count;
                FinishClose();
            }
            else
            {
                pageIndex = Mathf.Clamp(index, min, max);
                SetPage(pages[pageIndex]);
                oldIndex = Enumerable.Range(pageIndexMin, (pageIndex - pageIndexMin) + 1).ToList();
            }
        }

        public void SetPage(int i, int j)
        {
            var info = Data.story.GetStoryInfo(i, j);
            SetPage(info);
        }

        public void SetPage(int i)
        {
            var info = Data.story.GetStoryInfo(i);
            SetPage(info);
        }

        /// <summary>
        /// Shows a page at rest: text on the right and the figure on the left, with both moving
        /// leaves emptied, unrotated and hidden.
        /// </summary>
        public void SetPage(StoryInfo info)
        {
            rightPage.GetText(info.text);
            leftPage.sprite = info.figure;
            movingRightPage.GetText(string.Empty);
            movingLeftPage.sprite = null;
            mleft.rotation = Quaternion.identity;
            mleft.gameObject.SetActive(false);
            mright.rotation = Quaternion.identity;
            mright.gameObject.SetActive(false);
        }

        public void CloseBook(float dt)
        {
            StartCoroutine(Close(dt));
        }

        /// <summary>
        /// Jumps to the end state of Close. The spread is hidden, and the right back pages are
        /// unrotated, pivoted on their right edge and raised in array order. The last of them and
        /// the spine take backPageColor, and _Range is set to 2, the value Close's fade ends on.
        /// </summary>
        public void FinishClose()
        {
            StopAllCoroutines();
            isMoving = false;
            mright.gameObject.SetActive(false);
            right.gameObject.SetActive(false);
            left.gameObject.SetActive(false);
            mleft.gameObject.SetActive(false);
            for (int i = 0; i < rightBackPages.Length; i++)
            {
                var p = rightBackPages[i];
                p.pivot = new Vector2(1, 0.5f);
                p.rotation = Quaternion.identity;
                p.gameObject.SetActive(true);
                p.SetAsLastSibling();
                if (i == rightBackPages.Length - 1)
                {
                    p.GetComponent<Image>().color = backPageColor;
                }
            }
            backCenter.GetComponent<Image>().color = backPageColor;
            finImage.gameObject.SetActive(true);
            finImage.material.SetFloat("_Range", 2);
        }

        /// <summary>
        /// Sets up the closed-front state that Open animates from. The spread and spine are hidden,
        /// the left back pages are pivoted on their left edge and stacked on top, and the last page
        /// and the spine take backPageColor.
        /// </summary>
        public void InitOpen()
        {
            mright.gameObject.SetActive(false);
            right.gameObject.SetActive(false);
            left.gameObject.SetActive(false);
            mleft.gameObject.SetActive(false);
            backCenter.gameObject.SetActive(false);
            for (int i = 0; i < leftBackPages.Length; i++)
            {
                var p = leftBackPages[i];
                p.pivot = new Vector2(0, 0.5f);
                p.rotation = Quaternion.identity;
                p.SetAsLastSibling();
                if (i == leftBackPages.Length - 1)
                {
                    p.GetComponent<Image>().color = backPageColor;
                    backCenter.GetComponent<Image>().color = backPageColor;
                }
            }
        }

        /// <summary>
        /// Jumps to the end state of Open. The left back pages are pivoted on their right edge,
        /// unrotated, made active, sent behind the spread and turned white, and then both spread
        /// pages are shown.
        /// </summary>
        public void FinishOpen()
        {
            StopAllCoroutines();
            isMoving = false;
            for (int i = 0; i < leftBackPages.Length; i++)
            {
                var p = leftBackPages[i];
                p.pivot = new Vector2(1, 0.5f);
                p.rotation = Quaternion.identity;
                p.gameObject.SetActive(true);
                p.SetAsFirstSibling();
                p.GetComponent<Image>().color = Color.white;
            }
            backCenter.GetComponent<Image>().color = Color.white;
            right.gameObject.SetActive(true);
            left.gameObject.SetActive(true);
        }

        public void OpenBook(float dt)
        {
            StartCoroutine(Open(dt));
        }

        public int blankPage { get { return 4; } }

        /// <summary>
        /// Builds the page list. A 10-page story gives 18 entries: 0 to 3 are blank, 4 to 13 hold
        /// story pages 0 to 9, and 14 to 17 are blank. It then caches the image and text components
        /// under each leaf and hides the moving leaves.
        /// </summary>
        private void Start()
        {
            pages.AddRange(Enumerable.Repeat(-1, blankPage));
            pages.AddRange(Enumerable.Range(0, Data.story.Length));
            pages.AddRange(Enumerable.Repeat(-1, blankPage));
            leftPage = left.GetChild(0).GetComponent<Image>();
            movingLeftPage = mleft.GetChild(0).GetComponent<Image>();
            rightPage = right.GetChild(0).GetComponent<HyphenationJpn>();
            movingRightPage = mright.GetChild(0).GetComponent<HyphenationJpn>();
            mleft.gameObject.SetActive(false);
            mright.gameObject.SetActive(false);
        }

        private enum STATE
        {
            NONE,
            OPEN,
            MOVE,
            CLOSE,
        }

        private STATE curState;

        /// <summary>
        /// dt is halved and clamped so that each half of a leaf turn gets its own share of the
        /// time. For example, pageDt(pages.Count) = 0.2 gives 0.1 s per half.
        /// </summary>
        private IEnumerator Close(float dt)
        {
            isMoving = true;
            curState = STATE.CLOSE;

            dt /= 2;
            dt = Mathf.Clamp(dt, deltaTimeMin, movingTime);
            // 第1,2ページめくり
            mright.gameObject.SetActive(false);
            // One turn is two rotations: the right leaf lifts from 0 to 90 degrees, then the
            // moving left leaf falls from -90 to 0, which reads as a single page crossing the
            // spine.
            yield return StartCoroutine(PageMoving(right, 0, 90, dt));
            right.gameObject.SetActive(false);
            yield return StartCoroutine(PageMoving(mleft, -90, 0, dt));
            left.gameObject.SetActive(false);
            mleft.gameObject.SetActive(false);

            finImage.gameObject.SetActive(false);

            // 背表紙の部分
            for (int i = 0; i < rightBackPages.Length; i++)
            {
                var p = rightBackPages[i];
                // The last back page is the cover. Halfway through its turn it is repivoted,
                // raised and recoloured, so its second half shows the back cover.
                if (i == rightBackPages.Length - 1)
                {
                    backCenter.gameObject.SetActive(false);
                    yield return StartCoroutine(PageMoving(p, 0, 90, dt));
                    p.pivot = new Vector2(1, 0.5f);
                    p.SetAsLastSibling();
                    p.GetComponent<Image>().color = backPageColor;
                    backCenter.GetComponent<Image>().color = backPageColor;
                    yield return StartCoroutine(PageMoving(p, -90, 0, dt));
                    p.gameObject.SetActive(true);
                }
                else
                {
                    // Other back pages turn in one rotation to 179 degrees and are then raised
                    // above those already turned.
                    yield return StartCoroutine(PageMoving(p, 0, 179, dt));
                    p.pivot = new Vector2(1, 0.5f);
                    p.gameObject.SetActive(true);
                    p.SetAsLastSibling();
                }
            }
            finImage.gameObject.SetActive(true);
            // Ramps _Range from 0 to 2 over 3 s; 1.5 s in, rate 0.5 sets 1.0. The loop leaves once
            // rate reaches 1, so the final value of 2 is set after it.
            float timer = 0;
            while (true)
            {
                timer += Time.deltaTime;
                float rate = timer / 3;
                if (rate >= 1) break;
                finImage.material.SetFloat("_Range", rate * 2);
                yield return null;
            }
            finImage.material.SetFloat("_Range", 2);

            isMoving = false;
            curState = STATE.NONE;
        }

        /// <summary>
        /// Turns the left back pages from last to first, cover first, using the same halved and
        /// clamped dt as Close.
        /// </summary>
        private IEnumerator Open(float dt)
        {
            isMoving = true;
            curState = STATE.OPEN;

            dt /= 2;
            dt = Mathf.Clamp(dt, deltaTimeMin, movingTime);
            InitOpen();

            // 背表紙
            for (int i = leftBackPages.Length - 1; i >= 0; i--)
            {
                var p = leftBackPages[i];
                if (i == leftBackPages.Length - 1)
                {
                    backCenter.gameObject.SetActive(true);
                    yield return StartCoroutine(PageMoving(p, 0, 90, dt));
                    p.pivot = new Vector2(1, 0.5f);
                    p.SetAsFirstSibling();
                    p.GetComponent<Image>().color = Color.white;
                    backCenter.GetComponent<Image>().color = Color.white;
                    yield return StartCoroutine(PageMoving(p, -90, 0, dt));
                    p.gameObject.SetActive(true);
                }
                else
                {
                    yield return StartCoroutine(PageMoving(p, 0, 179, dt));
                    p.pivot = new Vector2(1, 0.5f);
                    p.gameObject.SetActive(true);
                    p.SetAsFirstSibling();
                }
                // Sending each page from i to the end to the back in turn leaves the highest index
                // rearmost, so the turned pages stack in reverse array order behind the spread.
                for (int j = i; j < leftBackPages.Length; j++)
                {
                    leftBackPages[j].SetAsFirstSibling();
                }
            }

            // 第1,2ページ
            right.gameObject.SetActive(true);
            left.gameObject.SetActive(true);

            isMoving = false;
            curState = STATE.NONE;
        }

        /// <summary>
        /// Unless forced, the target is clamped: at pageIndex 5 with add 3 and pageIndexMax 6, add
        /// becomes 1. The page sound plays on every step, even one that changes nothing.
        /// </summary>
        private IEnumerator MovePages(int add, bool force)
        {
            if (!force)
            {
                add = (Mathf.Clamp(pageIndex + add, pageIndexMin, pageIndexMax)) - pageIndex;
            }
            if (add == 0) yield break;

            isMoving = true;
            curState = STATE.MOVE;
            float dt = 0;
            if (add > 0)
            {
                // 次のページに進むとき
                for (int i = 0; i < add; i++)
                {
                    AudioManager.Instance.PlaySE("page");
                    if (pageIndex == pages.Count)
                    {
                        continue;
                    }
                    if (pageIndex == pages.Count - 1)
                    {
                        // Close clears isMoving when it ends, so the flag is set again to keep the
                        // rest of this run marked busy. Open also clears curState, so the Open
                        // branch restores that too.
                        yield return StartCoroutine(Close(pageDt(pages.Count)));
                        isMoving = true;
                        pageIndex++;
                    }
                    else if (pageIndex == -1)
                    {
                        yield return StartCoroutine(Open(pageDt(-1)));
                        isMoving = true;
                        curState = STATE.MOVE;
                        pageIndex++;
                    }
                    else
                    {
                        lastIndex = pageIndex + 1;
                        var cur = Data.story.GetStoryInfo(pages[pageIndex]);
                        var next = Data.story.GetStoryInfo(pages[pageIndex + 1]);

                        // ページをめくる時間を計算する
                        dt = pageDt(pageIndex);
                        dt /= 2;
                        dt = Mathf.Clamp(dt, deltaTimeMin, movingTime);

                        // The moving right leaf carries the current text over the spine. The page
                        // beneath already holds the next text, or stays blank if that text has not
                        // been shown yet and will be typed in.
                        movingRightPage.GetText(cur.text);
                        // 既に表示されたことがなければ空白を入れておく
                        if (oldIndex.Contains(pageIndex + 1))
                        {
                            rightPage.GetText(next.text);
                        }
                        else
                        {
                            rightPage.GetText(string.Empty);
                        }
                        yield return StartCoroutine(PageMoving(mright, 0, 90, dt));
                        // While the left leaf falls showing the next figure, the fixed left page
                        // keeps the current one until the turn ends.
                        movingLeftPage.sprite = next.figure;
                        leftPage.sprite = cur.figure;
                        yield return StartCoroutine(PageMoving(mleft, -90, 0, dt));
                        leftPage.sprite = next.figure;
                        // 既に表示されたことがなければ
                        if (!oldIndex.Contains(pageIndex + 1))
                        {
                            string txt = string.Empty;
                            // Types the next page one letter at a time, waiting letterDt seconds
                            // before each letter, then records the page as seen.
                            for (int j = 0; j < next.text.Length; j++)
                            {
                                dt = letterDt(i);
                                yield return new WaitForSeconds(dt);
                                txt = txt + next.text[j];
                                rightPage.GetText(txt);
                            }
                            oldIndex.Add(pageIndex + 1);
                        }
                        pageIndex++;
                    }
                }
            }
            else
            {
                // 前のページに戻るとき
                for (int i = 0; i < -add; i++)
                {
                    AudioManager.Instance.PlaySE("page");
                    // Going back stops at index 0, and a book closed at its back cover stays closed,
                    // so the remaining steps only play the sound.
                    if (pageIndex == 0 || pageIndex == pages.Count) continue;   // 0まで戻ればストップ
                    lastIndex = pageIndex - 1;
                    var cur = Data.story.GetStoryInfo(pages[pageIndex]);
                    var next = Data.story.GetStoryInfo(pages[pageIndex - 1]);

                    // ページをめくる時間を計算する
                    dt = pageDt(pageIndex);
                    dt /= 2;
                    dt = Mathf.Clamp(dt, deltaTimeMin, movingTime);

                    // Mirrors a forward turn: the left leaf lifts from 0 to -90 carrying the
                    // current figure, then the right leaf falls from 90 to 0 carrying the previous
                    // text, which appears whole and is never typed in.
                    movingLeftPage.sprite = cur.figure;
                    leftPage.sprite = next.figure;
                    yield return StartCoroutine(PageMoving(mleft, 0, -90, dt));
                    movingRightPage.GetText(next.text);
                    rightPage.GetText(cur.text);
                    yield return StartCoroutine(PageMoving(mright, 90, 0, dt));
                    rightPage.GetText(next.text);
                    pageIndex--;
                }
            }
            isMoving = false;
            curState = STATE.NONE;
        }

        /// <summary>
        /// Rotates a leaf about the Y axis from startAngle to endAngle over dt seconds, one step
        /// per frame, then resets and hides it. Callers that want the leaf visible afterwards
        /// activate it again.
        /// </summary>
        private IEnumerator PageMoving(RectTransform movingPage, float startAngle, float endAngle, float dt)
        {
            // 極めて小さい値ですが念のため
            float eps = 0.001f;
            movingPage.gameObject.SetActive(true);
            movingPage.rotation = Quaternion.identity;
            float timer = 0;
            while (true)
            {
                timer += Time.deltaTime;
                float rate = 2;
                if (dt >= eps)
                {
                    // dtが0だと0除算が起きてしまいます
                    // 極めて小さい値ならそれも起きるので, 2で強制終了
                    rate = timer / dt;
                }
                // The loop ends on the first frame where rate reaches 1, so the end angle itself
                // is never drawn before the reset. A dt under eps leaves rate at 2, so the loop
                // ends on the first frame.
                if (rate >= 1) break;
                rate = Mathf.Clamp01(rate);
                float angle = Mathf.Lerp(startAngle, endAngle, rate);
                movingPage.rotation = Quaternion.AngleAxis(angle, Vector3.up);
                yield return null;
            }
            movingPage.rotation = Quaternion.identity;
            movingPage.gameObject.SetActive(false);
        }
    }
}
