/*
 * Runs the key-config screen as a small step machine. Start finds the KeyUI on the object tagged
 * "Menu" and requests FADE_START. Each Update applies a pending nextStep by calling InitStep once
 * and then runs UpdateStep for the current step. The fade from opaque to clear black lasts 0.3 s
 * and then moves to IDLE. OnReturn requests FADE_END, which fades to black and then loads Title.
 * The RESET key loads Title at once. Both exits are blocked while a row is editing.
 */
using UnityEngine;

namespace KeyConfig
{
    public class Root : MonoBehaviour
    {
        enum STEP
        {
            /// <summary>
            /// NONE in nextStep means no change is pending.
            /// </summary>
            NONE = -1,
            FADE_START,
            IDLE,
            FADE_END,
            NUM
        };

        private KeyUI keyUI;
        private STEP step = STEP.NONE;
        private STEP nextStep = STEP.NONE;

        public void OnReturn()
        {
            // Ignored while any row is editing, so a binding has to be saved before leaving.
            if (!keyUI.isChanging())
            {
                AudioManager.Instance.PlaySE("cancel");
                nextStep = STEP.FADE_END; 
            }
        }


        private void Start()
        {
            keyUI = GameObject.FindGameObjectWithTag("Menu").GetComponent<KeyUI>();
            nextStep = STEP.FADE_START;
        }

        private void Update()
        {
            // Checked before the step machine, so RESET skips the fade and works in every step.
            if (!keyUI.isChanging() && Data.key.GetKeyDown(KeyData.KEY.RESET))
            {
                Application.LoadLevel("Title");
            }

            //次の状態へ   
            if (nextStep != STEP.NONE)
            {
                step = nextStep;
                // nextStep is cleared before InitStep and UpdateStep run, so a step requested
                // during them is kept for the next frame.
                nextStep = STEP.NONE;
                InitStep(step);
            }
            UpdateStep(step);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitStep(STEP Step)
        {
            switch (Step)
            {
                case STEP.FADE_START:
                    Data.fade.FadeStart(new Color(0f, 0f, 0f, 1f), new Color(0f, 0f, 0f, 0f), 0.3f);
                    break;
                case STEP.FADE_END:
                    Data.fade.FadeStart(new Color(0f, 0f, 0f, 0f), new Color(0f, 0f, 0f, 1f), 0.3f);
                    break;
                case STEP.IDLE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void UpdateStep(STEP Step)
        {
            switch (Step)
            {
                case STEP.FADE_START:
                    if (!Data.fade.isFading)
                    {
                        // The change to IDLE is applied at the start of the next Update.
                        nextStep = STEP.IDLE;
                    }
                    break;
                case STEP.IDLE:
                    break;
                case STEP.FADE_END:
                    //シーン移動
                    if (!Data.fade.isFading)
                    {
                        Application.LoadLevel("Title");
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
