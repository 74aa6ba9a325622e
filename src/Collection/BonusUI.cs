/*
 * Runs the bonus collection panel, which shows one scrolling list per level, side by side, in a
 * strip that slides horizontally. Root fills each list through SetNodes, assigns the rates and
 * combos, and then calls OnLevelSelect. Each Node calls SetExplanation to fill the detail texts.
 * The active toggle sets scrollIndex, which picks the scrollbar that Scroll moves, the stats shown
 * and the slide target. ChangeLevel exposes isChanging so Root can hold back level switching while
 * a slide runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Linq;
using System.Text.RegularExpressions;

namespace Collection
{
    public class BonusUI : MonoBehaviour
    {
        [SerializeField]
        RectTransform bonusScroll = null;

        [SerializeField]
        ScrollControl[] scrolls = null;

        [SerializeField]
        Scrollbar[] scrollbars = null;

        [SerializeField]
        Text bonusName = null;

        [SerializeField]
        Text bonusScore = null;

        [SerializeField]
        HyphenationJpn bonusNeed = null;

        [SerializeField]
        ToggleGroup toggleGroup = null;

        [SerializeField]
        Text bonusRateText = null;

        [SerializeField]
        Text bonusRateValue = null;

        [SerializeField]
        Text bonusComboText = null;

        [SerializeField]
        Text bonusComboValue = null;

        /// <summary>
        /// Current level column, used as the index into scrollbars, percents and combos.
        /// </summary>
        int scrollIndex = 0;

        List<Toggle> toggles = new List<Toggle>();

        [HideInInspector]
        public int[] percents = new int[(int)DataGlobal.MODE.NUM];

        [HideInInspector]
        public short[] combos = new short[(int)DataGlobal.MODE.NUM];

        private void Awake()
        {
            isChanging = false;
            // Taken in hierarchy order, so ScrollIndexChange relies on the toggles sitting in the
            // same order as the level indices.
            toggles = new List<Toggle>(toggleGroup.GetComponentsInChildren<Toggle>());
        }

        public void SetNodes(int index, List<BonusExplanation> exp)
        {
            if (index < 0 || index >= scrolls.Length)
            {
                return;
            }

            // Called for each created item with its index. Items beyond the explanation list are
            // left untouched, and each other Node gets its explanation and a back reference to
            // this panel.
            Action<int, GameObject> action = (i, obj) =>
            {
                if (i < 0 || i >= exp.Count)
                {
                    return;
                }

                Node node = obj.GetComponent<Node>();
                node.SetBonus(this, exp[i]);
            };

            scrolls[index].Create(exp.Count, action);
        }

        public void SetExplanation(BonusExplanation explanation)
        {
            string name = explanation.name;
            // The lazy pattern removes each tag on its own, so "<color=red>Combo</color>" becomes
            // "Combo" rather than losing everything between the first "<" and the last ">".
            name = Regex.Replace(name, "<.*?>", string.Empty);

            bonusName.text = name;
            bonusNeed.GetText(explanation.need);
            bonusScore.text = explanation.score;
        }

        public void Scroll(float scroll)
        {
            scrollbars[scrollIndex].value += scroll;
        }

        public void OnLevelSelect()
        {
            OnLevelSelect(true);
        }

        public void OnLevelSelect(bool playSE)
        {
            if (playSE)
            {
                AudioManager.Instance.PlaySE("choice");
            }

            // The first non-null active toggle wins. If none is on, or its name is not Easy,
            // Normal or Hard, scrollIndex keeps its old value.
            string toggleName = string.Empty;
            foreach (Toggle toggle in toggleGroup.ActiveToggles())
            {
                if (toggle != null)
                {
                    toggleName = toggle.name;
                    break;
                }
            }
            switch (toggleName)
            {
                case "Easy":
                    scrollIndex = 0;
                    break;

                case "Normal":
                    scrollIndex = 1;
                    break;

                case "Hard":
                    scrollIndex = 2;
                    break;
            }

            bonusRateText.text = "達成率 ";
            bonusRateValue.text = string.Format("{0} %", percents[scrollIndex]);
            bonusComboText.text = "最大コンボ ";
            bonusComboValue.text = string.Format("{0}", combos[scrollIndex]);

            StartCoroutine(ChangeLevel(scrollIndex, 0.2f));
        }

        public void ScrollIndexChange(int value)
        {
            if (value == 0)
            {
                return;
            }

            // Clamped at both ends. With three toggles, index 1 plus 1 gives 2, and a further plus
            // 1 stays at 2.
            scrollIndex = Mathf.Clamp(scrollIndex + value, 0, toggles.Count - 1);

            toggles[scrollIndex].isOn = true;
        }

        private IEnumerator ChangeLevel(int index, float t)
        {
            if (isChanging)
            {
                yield break;
            }

            float start = bonusScroll.anchoredPosition.x;
            // Each column is a third of the strip width. For a width of 1800 and index 2, the
            // target x is -600 * 2 = -1200.
            int end = -Mathf.RoundToInt(bonusScroll.rect.width / 3.0f) * index;
            float timer = 0.0f;

            isChanging = true;

            while (true)
            {
                float rate = 1.0f;

                if (t <= 0.0f)
                {
                    break;
                }

                timer += Time.deltaTime;
                rate = timer / t;

                // After the duration has passed, the loop stops and the code below snaps the strip
                // exactly to end, since the last lerped frame can fall short.
                if (rate >= 1.0f)
                {
                    break;
                }
                rate = Mathf.Clamp01(rate);

                float x = Mathf.Lerp(start, end, rate);
                Vector2 pos = bonusScroll.anchoredPosition;
                pos.x = x;
                bonusScroll.anchoredPosition = pos;
                yield return null;
            }

            Vector2 p = bonusScroll.anchoredPosition;
            p.x = end;
            bonusScroll.anchoredPosition = p;

            // Cleared only after the snap, so new slides and Root's horizontal input stay blocked
            // for the whole move.
            isChanging = false;
        }

        public bool isChanging
        {
            get;
            private set;
        }
    }
}
