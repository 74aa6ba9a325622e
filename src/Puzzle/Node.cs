/*
 * Shows one item in the item menu as a toggle with the item's name and cost. Set keeps the item's
 * willUse flag equal to the toggle's isOn, and each method here that changes the toggle calls it.
 * ItemMenu creates each node, calls SetItem and subscribes to the toggle. SetActiveNode and
 * ResetActiveNode forward to that menu, so SetItem must run before they are used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Puzzle
{
    public class Node : MonoBehaviour
    {
        [SerializeField]
        private Text itemName;

        [SerializeField]
        private Text need;

        /// <summary> テキスト通常時の色 </summary>
        [SerializeField]
        private Color textNormalColor;

        /// <summary> テキスト無効時の色 </summary>
        [SerializeField]
        private Color textDisableColor;


        /// <summary> トグル </summary>
        [SerializeField]
        private Toggle toggle;

        /// <summary> アイテムメニュー </summary>
        private ItemMenu menu;

        /// <summary>
        /// The animator belongs to the toggle; ItemMenu drives its IsSelect flag.
        /// </summary>
        public Animator anim { get { return toggle.animator; } }

        /// <summary> アイテムの設定 </summary>
        private Item item;


        //--アイテムの設定--

        public void SetItem(Item value, ItemMenu itemMenu)
        {
            menu = itemMenu;

            item = value;
            // New items start off, so nothing is marked for use when the menu is built.
            toggle.isOn = false;

            Set();
        }

        /// <summary> トグルが変化したときに呼ばれるメソッドを追加で登録 </summary>
        public void AddOnValueChanged(UnityEngine.Events.UnityAction<bool> f)
        {
            toggle.onValueChanged.AddListener(f);
        }


        /// <summary> トグルがオンかどうか </summary>
        public bool isOn
        {
            get { return toggle.isOn; }
        }

        /// <summary> アイテムが使用可能な時間 </summary>
        public Item.USE useTime { get { return item.useTime; } }


        private void Set()
        {
            itemName.text = item.itemName;
            need.text = item.need.ToString();
            // willUse is what ItemMenu's USE step checks, so it must follow every change of the
            // toggle.
            item.willUse = toggle.isOn;
        }

        /// <summary> 非アクティブにする </summary>
        public void Set0()
        {
            toggle.isOn = false;
            Set();
        }


        /// <summary> 選択された時 </summary>
        public void SetActiveNode()
        {
            menu.SetActiveNode(this);
        }

        /// <summary> 選択を解除した時 </summary>
        public void ResetActiveNode()
        {
            menu.ResetActiveNode(this);
        }

        /// <summary> 解説の設定 </summary>
        public void SetExplanation(Text textUI)
        {
            textUI.text = item.explanation;
        }


        /// <summary> アイテムのスイッチが変化した時 </summary>
        public void OnValueChanged()
        {
            Set();
        }

        public void OnValueChanged(bool value)
        {
            // Setting isOn invokes the toggle's listeners when the value changes, including those
            // added through AddOnValueChanged.
            toggle.isOn = value;
            Set();
        }

        /// <summary> アイテムはインタラクト出来るかどうか </summary>
        public bool isInteractable
        {
            // IsInteractable also takes parent CanvasGroups into account, so it can be false while
            // interactable is true.
            get { return toggle.IsInteractable(); }
        }

        /// <summary> アイテムのインタラクトを設定 </summary>
        public void SetInteractable(bool value)
        {
            toggle.interactable = value;
            // Only the name's colour follows the state; the cost text keeps its colour.
            if (value)
            {
                itemName.color = textNormalColor;
            }

            else
            {
                itemName.color = textDisableColor;
            }
        }
    }
}
