/*
 * One rebinding row for one action. SetNode fills both labels from the current Data.key binding
 * and stores a callback that reports whether another row is editing. OnButton toggles the row
 * between idle and editing. While editing, Update copies any key pressed into code and shows it in
 * red. Leaving edit mode writes code into Data.key and saves the file. Presses are ignored while
 * another row edits, so through KeyUI's check at most one row edits at a time.
 */
using UnityEngine;

namespace KeyConfig
{
    public class Node : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Text KeyName;
        [SerializeField]
        private UnityEngine.UI.Text KEYName;
        [SerializeField]
        private UnityEngine.UI.Button button;
        [SerializeField]
        private UnityEngine.UI.Text buttonText;
        private KeyData.KEY key;
        /// <summary>
        /// The pending binding. It starts from the saved one and is only written back to Data.key
        /// when edit mode is left.
        /// </summary>
        private KeyCode code;
        private System.Func<Node, bool> otherChanging;
        private Color defaultColor;
        private Color defaultHiColor;

        public bool isChanging { get; private set; }

        public void SetNode(KeyData.KEY key, System.Func<Node, bool> otherChanging)
        {
            this.key = key;
            code = Data.key[key];
            KeyName.text = Data.key[key].ToString();
            KEYName.text = Data.key.GetKEYName(key);
            isChanging = false;
            this.otherChanging = otherChanging;
            // The button's own colours are captured here so that leaving edit mode can restore
            // them after they were set to red.
            defaultColor = button.colors.normalColor;
            defaultHiColor = button.colors.highlightedColor;
        }

        public void OnButton()
        {
            // The callback is true when any row other than this one is editing.
            if (!otherChanging(this))
            {
                AudioManager.Instance.PlaySE("choice");
                if (isChanging)
                {
                    isChanging = false;
                    buttonText.text = "変更";
                    var colors = button.colors;
                    colors.normalColor = defaultColor;
                    colors.highlightedColor = defaultHiColor;
                    button.colors = colors;

                    // The label goes back to plain text without the red markup, showing whatever
                    // key was captured last.
                    KeyName.text = this.code.ToString();

                    // The binding is stored first and then persisted, so the file written holds
                    // the new key.
                    Data.key[key] = code;
                    Data.key.WriteTextFile();
                }
                else
                {
                    isChanging = true;
                    KeyName.text = "<color=red>" + this.code.ToString() + "</color>";
                    buttonText.text = "保存";
                    var colors = button.colors;
                    colors.normalColor = Color.red;
                    colors.highlightedColor = Color.red;
                    button.colors = colors;
                }
            }
        }

        private void Update()
        {
            if (isChanging)
            {
                var keyCode = Data.key.GetKeyDown();
                // KeyCode.None means no key this frame, so the last captured key stays.
                if (keyCode != KeyCode.None)
                {
                    code = keyCode;
                    KeyName.text = "<color=red>" + code.ToString() + "</color>";
                }
            }
        }
    }
}
