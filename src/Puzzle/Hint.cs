/*
 * Holds the puzzle's hints: one shared FreeHint taken from the object tagged "Data", and a list of
 * line hint objects that other code adds. ReCalc refreshes the free hint and then each line hint.
 * ClearHints deactivates the free hint if it is active, destroys each line hint's GameObject and
 * empties the list. SetInvisible touches only the line hints.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Puzzle
{
    public class Hint : MonoBehaviour
    {
        /// <summary> 頭悪いヒント </summary>
        private FreeHint freeHintCash;

        private FreeHint freeHint
        {
            get
            {
                // The tag lookup runs on first use and is repeated only while the cached reference
                // is still null.
                if (freeHintCash == null)
                {
                    freeHintCash = GameObject.FindGameObjectWithTag("Data").GetComponent<FreeHint>();
                }
                return freeHintCash;
            }
        }

        /// <summary> ヒント </summary>
        private List<LineHintPrefab> lineHints = new List<LineHintPrefab>();

        /// <summary> 再計算する </summary>
        public void ReCalc()
        {
            //フリーヒント
            freeHint.ReCalc();

            //行列ヒント
            foreach (var hint in lineHints)
            {
                hint.ReCalc();
            }
        }


        /// <summary> 行列ヒントを加える </summary>
        public void AddLineHint(LineHintPrefab lineHint)
        {
            lineHints.Add(lineHint);
        }


        /// <summary> 全てのヒントを消去する </summary>
        public void ClearHints()
        {
            //フリーヒント

            if (freeHint.isActive)
            {
                freeHint.SetActiveFalse();
            }

            //行列ヒント

            foreach (var hint in lineHints)
            {
                // The list is cleared only after the loop, because removing entries while a
                // foreach walks the list would throw.
                Destroy(hint.gameObject);
            }


            //--消去--

            lineHints.Clear();
        }

        /// <summary> 見えなくする </summary>
        public void SetInvisible(bool value)
        {
            foreach (var hint in lineHints)
            {
                // value goes straight to SetActive, so true shows the line hints and false hides
                // them; the free hint is left as it is.
                hint.gameObject.SetActive(value);
            }
        }
    }
}
