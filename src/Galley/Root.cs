/*
 * Gallery scene controller. A small step machine fades in, then idles while feeding horizontal
 * input to the book, and on return fades out and loads the Title scene. Steps change only through
 * nextStep, which is applied at the start of the next Update, where InitStep runs once before
 * UpdateStep runs every frame.
 */
using UnityEngine;

namespace Galley
{
    public class Root : MonoBehaviour
    {
        private Book ccBook = null;

        private enum STEP
        {
            NONE = -1,
            FADE_START,
            IDLE,
            FADE_END,

            NUM
        };
        STEP step = STEP.NONE;
        STEP nextStep = STEP.NONE;

        /// <summary>
        /// The back action closes a zoomed image first. Only when nothing is zoomed does it play a
        /// sound and start the fade-out.
        /// </summary>
        public void OnReturn()
        {
            if (ccBook.isZooming)
            {
                ccBook.ZoomImage(false);
            }
            else
            {
                AudioManager.Instance.PlaySE("choice");
                nextStep = STEP.FADE_END;
            }
        }

        void Start()
        {
            ccBook = GameObject.FindGameObjectWithTag("Menu").GetComponent<Book>();
            nextStep = STEP.FADE_START;
        }

        void Update()
        {
            // The reset key skips the fade and loads the title at once.
            if (Data.key.GetKeyDown(KeyData.KEY.RESET))
            {
                Application.LoadLevel("Title");
            }
            if (nextStep != STEP.NONE)
            {
                step = nextStep;
                nextStep = STEP.NONE;

                InitStep(step);
            }

            UpdateStep(step);
        }

        private void InitStep(STEP s)
        {
            switch (s)
            {
                case STEP.FADE_START:
                    Data.fade.FadeStart(
                        new Color(0.0f, 0.0f, 0.0f, 1.0f),
                        new Color(0.0f, 0.0f, 0.0f, 0.0f),
                        0.3f);
                    break;

                case STEP.IDLE:
                    break;

                case STEP.FADE_END:
                    Data.fade.FadeStart(
                        new Color(0.0f, 0.0f, 0.0f, 0.0f),
                        new Color(0.0f, 0.0f, 0.0f, 1.0f),
                        0.3f);
                    break;
            }
        }

        private void UpdateStep(STEP s)
        {
            switch (s)
            {
                case STEP.FADE_START:
                    // Waits for the fade-in to finish before accepting input.
                    if (!Data.fade.isFading)
                    {
                        nextStep = STEP.IDLE;
                    }
                    break;

                case STEP.IDLE:
                    float h = Input.GetAxis("Horizontal");
                    // Input beyond ±0.1 snaps to a full step, and smaller values truncate to 0
                    // when cast. Since this runs every idle frame, holding a direction keeps
                    // turning as each turn finishes.
                    h = (0.1f < h) ? 1.0f : h;
                    h = (h < -0.1f) ? -1.0f : h;
                    ccBook.Move((int)h);
                    break;

                case STEP.FADE_END:
                    if (!Data.fade.isFading)
                    {
                        Application.LoadLevel("Title");
                    }
                    break;
            }
        }
    }
}
