/*
 * Draws a status value as a horizontal bar whose width is the value's share of the bar's full
 * width, with optional name, current and maximum text fields. SetValue changes the width at once.
 * AnimationStart runs a coroutine that moves the width from the start value's share to the end
 * value's share over time seconds, updating the text from the width each frame and keeping
 * isAnimating set while it runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Puzzle
{
    /// <summary>
    /// ステータスバー
    /// </summary>
    public class UIStatusBar : MonoBehaviour
    {
        [SerializeField]
        private Image bar;

        [SerializeField]
        private string statusName = string.Empty;
        [SerializeField]
        private Text textName;
        [SerializeField]
        private Text textCurValue;
        [SerializeField]
        private Text textMaxValue;

        [SerializeField]
        private float time = 0.5f;

        private float _maxWidth;
        private bool _isMaxWidthInit;

        private readonly string statusFormat = "{0,2}";

        /// <summary>
        /// バーの最大値（UIの大きさに依存する値）
        /// </summary>
        private float maxWidth
        {
            get
            {
                // The full width is read from the bar's rect once, on first use, and cached, so
                // later resizing of the bar is not seen; without a bar it is -1.
                if(!_isMaxWidthInit)
                {
                    _isMaxWidthInit = true;
                    if(bar == null)
                    {
                        _maxWidth = -1;
                    }
                    else
                    {
                        _maxWidth = bar.rectTransform.rect.width;
                    }
                }
                return _maxWidth;
            }
        }

        /// <summary>
        /// アニメーション中か
        /// </summary>
        public bool isAnimating { get; private set; }

        protected void Start()
        {
            if(textName != null)
            {
                textName.text = statusName;
            }

            isAnimating = false;
        }

        /// <summary>
        /// ステータスバー値を即時に設定
        /// </summary>
        /// <param name="value">設定する値</param>
        /// <param name="maxValue">値の最大値</param>
        public void SetValue(int value, int maxValue)
        {
            // Only the width changes; the number texts stay as they were.
            if(bar == null) { return; }

            float width = GetWidth(value, maxValue);

            bar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }

        /// <summary>
        /// ステータスバー値をアニメーション開始
        /// </summary>
        /// <param name="start">始まりの値</param>
        /// <param name="end">終わりの値</param>
        /// <param name="maxValue">値の最大値</param>
        public void AnimationStart(int start, int end, int maxValue)
        {
            // Returns at once without a bar, leaving isAnimating false.
            if(bar == null) { return; }

            StartCoroutine(StartAnim(start, end, maxValue, time));
        }

        /// <summary>
        /// ステータスバー値のアニメーション
        /// </summary>
        /// <param name="start">始まりの値</param>
        /// <param name="end">終わりの値</param>
        /// <param name="maxValue">値の最大値</param>
        /// <param name="time">補間にかける時間</param>
        /// <returns>null</returns>
        private IEnumerator StartAnim(int start, int end, int maxValue, float time)
        {
            this.isAnimating = true;

            float timer = 0.0f;
            float width = 0.0f;
            float rate = 1.0f;

            float start_width = GetWidth(start, maxValue);
            float end_width = GetWidth(end, maxValue);

            while(true)
            {
                timer += Time.deltaTime;
                // A negative time leaves rate at 1, so the loop ends at once. With time 0 the
                // division gives infinity on the first frame, which also ends it. Example: time
                // 0.5 and 0.25 s elapsed give rate 0.5 and a width halfway between.
                if(time >= 0.0f)
                {
                    rate = timer / time;
                }

                if(rate >= 1.0f) { break; }

                rate = Mathf.Clamp01(rate);

                width = Mathf.Lerp(start_width, end_width, rate);
                // The shown value is recovered from the width. Example: maxWidth 200, maxValue 100
                // and width 150 show 75.
                this.SetText(Mathf.RoundToInt(width / this.maxWidth * maxValue), maxValue);
                bar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);

                yield return null;
            }

            // Puts the bar and the text at the exact end, since the loop stops before reaching
            // rate 1.
            bar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, end_width);
            this.SetText(end, maxValue);

            this.isAnimating = false;
        }

        private float GetWidth(int value, int maxValue)
        {
            float width = 0;
            float rate = 1.0f;
            // A maxValue of 0 draws a full bar. The share is clamped to 0..1, so values below 0 or
            // above the maximum draw an empty or full bar. Example: 30 of 60 with maxWidth 200
            // gives 100.
            if(maxValue != 0)
            {
                rate = (float)value / (float)maxValue;
            }
            rate = Mathf.Clamp01(rate);
            width = Mathf.Lerp(0, this.maxWidth, rate);

            return width;
        }

        public void SetText(int value, int maxValue)
        {
            if(textMaxValue == null) { return; }
            if(textCurValue == null) { return; }

            // Right-aligns to two characters, so 5 shows as " 5"; nothing is written unless both
            // texts are set.
            textCurValue.text = string.Format(statusFormat, value);
            textMaxValue.text = string.Format(statusFormat, maxValue);
        }
    }
}
