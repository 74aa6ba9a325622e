/*
 * Lets keyboard actions press on-screen buttons. Each frame it asks Data.key for the action
 * pressed, takes the first listed entry whose button object is active and whose key matches, and
 * invokes that button's onClick. A result of NUM is treated as nothing pressed.
 */
using UnityEngine;
using System.Linq;

public class KeyButton : MonoBehaviour
{
    [System.Serializable]
    private class ButtonData
    {
        public UnityEngine.UI.Button button;
        /// <summary>
        /// The action that triggers this button. If several active entries share a key, only the
        /// first in the array fires.
        /// </summary>
        public KeyData.KEY key;
    }

    [SerializeField]
    private ButtonData[] buttons;
    
    private void Update()
    {
        var key = Data.key.GetKEYDown();
        if(key != KeyData.KEY.NUM)
        {
            var keyButton = buttons.FirstOrDefault(x => x.button.gameObject.activeSelf && x.key == key);
            if(keyButton != null)
            {
                var button = keyButton.button; 
                if (button.gameObject.activeSelf)
                {
                    button.onClick.Invoke();
                }
            }
        }
    }
}
