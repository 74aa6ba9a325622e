/*
 * Shows one bonus name in a collection list and, when the pointer enters, passes its explanation
 * to BonusUI for the detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

namespace Collection
{
    public class Node : MonoBehaviour
    {
        [SerializeField]
        Text text = null;

        BonusUI bonusUI;

        BonusExplanation explanation;

        public void SetBonus(BonusUI bonusUI, BonusExplanation exp)
        {
            this.bonusUI = bonusUI;
            explanation = exp;

            // "???" marks a bonus not yet reached. Its tags are stripped so that an inner colour
            // tag cannot override the grey.
            if (exp.score == "???")
            {
                string str = Regex.Replace(exp.name, "<.*?>", string.Empty);
                text.text = "<color=grey>" + str + "</color>";
            }
            else
            {
                text.text = exp.name;
            }
        }

        public void OnPointerEnter()
        {
            bonusUI.SetExplanation(explanation);
        }
    }
}
