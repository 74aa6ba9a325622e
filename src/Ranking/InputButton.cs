/*
 * Each frame the Return key goes down, invokes the input field's onEndEdit handlers with its
 * current text, as if editing had ended.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ranking
{
    public class InputButton : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        [SerializeField]
        private InputField input;

        void Update()
        {
            if(Input.GetKeyDown(KeyCode.Return))
            {
                this.input.onEndEdit.Invoke(this.input.text);
            }
        }
    }

}
