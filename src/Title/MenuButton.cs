/*
 * Moves the highlight among six buttons handled as two rows of three, indices 0 to 2 and 3 to 5,
 * using keyboard or pad input. Each move goes through Select, which gives the chosen button focus
 * and sets the IsSelect animator flag on that button alone. OnStart then runs the click handlers
 * of the selected button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Title
{
    public class MenuButton : MonoBehaviour
    {
        [SerializeField]
        private Button[] buttons;
        private int selectIndex = 0;

        void Start()
        {
            buttons[selectIndex].Select();
            Select(selectIndex);
        }
        
        void Update()
        {
            if (Input.GetButtonDown("Vertical"))
            {
                // Any vertical press swaps rows and keeps the column, e.g. 1 becomes 4 and 4
                // becomes 1.
                selectIndex = selectIndex < 3 ? selectIndex + 3 : selectIndex - 3;
                Select(selectIndex);
            }
            else if (Input.GetButtonDown("Horizontal"))
            {
                if (Input.GetAxisRaw("Horizontal") > 0)
                {
                    // Right moves one step along the row and wraps from the row's end to its
                    // start, e.g. 2 to 0 and 5 to 3.
                    switch (selectIndex)
                    {
                        case 0:case 1:case 3:case 4:
                            selectIndex++;
                            break;
                        case 2:
                            selectIndex = 0;
                            break;
                        case 5:
                            selectIndex = 3;
                            break;
                    }
                }
                else
                {
                    switch (selectIndex)
                    {
                        case 1:case 2:case 4:case 5:
                            selectIndex--;
                            break;
                        case 0:
                            selectIndex = 2;
                            break;
                        case 3:
                            selectIndex = 5;
                            break;
                    }
                }
                Select(selectIndex);
            }
        }

        public void Select(int index)
        {
            // Indices outside the buttons array are clamped into it.
            selectIndex = Mathf.Clamp(index, 0, buttons.Length - 1);
            buttons[selectIndex].Select();
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].animator.SetBool("IsSelect", i == selectIndex);
            }
        }

        public void OnStart()
        {
            buttons[selectIndex].onClick.Invoke();
        }

    }
}
