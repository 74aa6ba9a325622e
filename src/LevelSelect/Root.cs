/*
 * Drives the level-select scene. Start labels the level buttons from the stage group rows, greys
 * out locked ones and trims the array to the unlocked count. Update runs fade-in, IDLE and
 * fade-out steps. In IDLE the axes cycle the selection and MIX picks. OnButton locks the other
 * buttons, resets the player and loads the chosen stages into Data.levelStage, then requests
 * FADE_END. At the end of that fade it loads Story if the level's story has not been shown,
 * otherwise Puzzle. RESET or MAGIC_CANSEL go to Title at any point.
 */
using UnityEngine;
using System.Linq;

namespace LevelSelect
{
    public class Root : MonoBehaviour
    {
        enum STEP
        {
            NONE = -1,
            FADE_START,
            IDLE,
            FADE_END,
            NUM
        };

        [SerializeField]
        private UnityEngine.UI.Button[] levels;
        /// <summary>
        /// Index into the trimmed levels array. It is kept in range by wrapping and clamping.
        /// </summary>
        private int selectIndex;
        [SerializeField]
        private Endless.StageGroupData stageGroup;
        [SerializeField]
        private Endless.StageTextData stageText;

        [SerializeField]
        private GameObject[] grounds = new GameObject[3];

        [SerializeField]
        private Material[] skyboxes = new Material[3];
        
        private STEP step = STEP.NONE;
        /// <summary>
        /// Left at the default of 0, which is FADE_START, so the first Update begins the fade-in.
        /// </summary>
        private STEP nextStep;

        private void Start()
        {
            // One more than the number of positive saved combos, clamped to 1..levels.Length. For
            // example, combos {5,0,0} give 2, so the first two levels are playable.
            int count = Data.save.combos.Count(x => x > 0) + 1;
            count = Mathf.Clamp(count, 1, levels.Length);
            for(int i=0;i<levels.Length;++i)
            {
                // Labelling stops when the stage group has fewer rows than there are buttons.
                if(i >= stageGroup.length)
                {
                    //もうデータがない
                    break;
                }
                var text = levels[i].GetComponentInChildren<UnityEngine.UI.Text>();
                // Entry 0 of a row is its name, which OnButton also passes on as the level name.
                text.text = stageGroup[i][0];
                if(i >= count)
                {
                    //もうプレイ出来ない
                    text.color = Color.gray;
                }
            }
            // Greyed buttons stay visible but drop out of the array, so selection and OnButton
            // cannot reach them.
            levels = levels.Take(count).ToArray();
            Data.player.mode = PlayerData.MODE.LEVEL;

            selectIndex = 0;
            // -100 lets the 10-frame guard in OnSelect pass for this first call. Setting
            // startFrame to the current frame afterwards makes OnSelect ignore calls during the
            // next 10 frames.
            startFrame = -100;
            OnSelect(selectIndex);
            startFrame = Time.frameCount;
        }

        private void Update()
        {
            // Checked every frame in any step, and it loads Title without a fade.
            if (Data.key.GetKeyDown(KeyData.KEY.RESET)||Data.key.GetKeyDown(KeyData.KEY.MAGIC_CANSEL))
            {
                Application.LoadLevel("Title");
            }

            //次の状態へ   
            if (nextStep != STEP.NONE)
            {
                step = nextStep;
                nextStep = STEP.NONE;
                switch (step)
                {
                    case STEP.FADE_START:
                        Data.fade.FadeStart(new Color(0f, 0f, 0f, 1f), new Color(0f, 0f, 0f, 0f), 0.5f);
                        break;
                    case STEP.IDLE:
                        break;
                    case STEP.FADE_END:
                        // Easy, Normal and Hard read story flags 0, 1 and 2. Any other name counts
                        // as shown. The same decision is made again when the fade ends and must
                        // stay in step, since this one picks the fade colour and that one picks
                        // the scene.
                        bool isStoryDisplayed = true;
                        switch (Data.levelStage.levelName)
                        {
                            case "Easy":
                                isStoryDisplayed = Data.story.isDisplayed[0];
                                break;
                            case "Normal":
                                isStoryDisplayed = Data.story.isDisplayed[1];
                                break;
                            case "Hard":
                                // Once Hard has a saved combo, isStoryDisplayed stays true, so its
                                // story is skipped.
                                if (Data.save.combos[2] > 0) { }
                                else isStoryDisplayed = Data.story.isDisplayed[2];
                                break;
                            default:
                                break;
                        }
                        if (!isStoryDisplayed)
                        {
                            // The fade goes to white when heading to Story and to black when
                            // heading to Puzzle.
                            Data.fade.FadeStart(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0.5f);
                        }
                        else
                        {
                            Data.fade.FadeStart(new Color(0f, 0f, 0f, 0f), new Color(0f, 0f, 0f, 1f), 0.5f);
                        }
                        // The BGM stops over the same 0.5 s as the fade.
                        AudioManager.Instance.StopBGM(0.5f);
                        break;
                    default:
                        break;
                }
                
            }

            switch (step)
            {
                case STEP.FADE_START:
                    if(!Data.fade.isFading)
                    {
                        nextStep = STEP.IDLE;
                    }
                    break;
                case STEP.IDLE:
                    if(Input.GetButtonDown("Horizontal"))
                    {
                        // Right moves forward and left moves back, wrapping both ways. With 3
                        // levels, index 2 forward goes to 0 and index 0 back goes to 2.
                        if(Input.GetAxisRaw("Horizontal") > 0f)
                        {
                            selectIndex++;
                            selectIndex %= levels.Length;
                        }
                        else
                        {
                            selectIndex = selectIndex == 0 ? levels.Length - 1 : selectIndex - 1;
                        }
                        OnSelect(selectIndex);
                    }
                    else if(Input.GetButtonDown("Vertical"))
                    {
                        // On the vertical axis, down moves forward and up moves back.
                        if (Input.GetAxisRaw("Vertical") < 0f)
                        {
                            selectIndex++;
                            selectIndex %= levels.Length;
                        }
                        else
                        {
                            selectIndex = selectIndex == 0 ? levels.Length - 1 : selectIndex - 1;
                        }
                        OnSelect(selectIndex);
                    }
                    

                    if(Data.key.GetKeyDown(KeyData.KEY.MIX))
                    {
                        OnButton(selectIndex);
                    }

                    break;
                case STEP.FADE_END:
                    if (!Data.fade.isFading)
                    {
                        bool isStoryDisplayed = true;
                        switch (Data.levelStage.levelName)
                        {
                            case "Easy":
                                isStoryDisplayed = Data.story.isDisplayed[0];
                                break;
                            case "Normal":
                                isStoryDisplayed = Data.story.isDisplayed[1];
                                break;
                            case "Hard":
                                if (Data.save.combos[2] > 0) { }
                                else isStoryDisplayed = Data.story.isDisplayed[2];
                                break;
                            default:
                                break;
                        }
                        if (!isStoryDisplayed)
                        {
                            // The story flag false means the story has not been shown yet, so the
                            // Story scene loads first.
                            Application.LoadLevel("Story");
                        }
                        else
                        {
                            Application.LoadLevel("Puzzle");
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public void OnButton(int index)
        {
            // An out-of-range index is ignored.
            if(index < 0)
            {
                return;
            }

            if(index >= levels.Length)
            {
                return;
            }

            // Buttons turned off by an earlier pick are ignored, and so is the picked one once the
            // closing fade is asked for, so a level is only picked once.
            if(!levels[index].IsInteractable() || step == STEP.FADE_END || nextStep == STEP.FADE_END)
            {
                return;
            }

            AudioManager.Instance.PlaySE("choice");

            for(int i=0; i<levels.Length; ++i)
            {
                // Turning off the other buttons also stops OnSelect from moving the selection to
                // them.
                if(i != index)
                {
                    levels[i].interactable = false;
                }
            }

            // Entry 1 of the row goes to GameReset. Entries from 2 onward are looked up in
            // stageText to form the stage list. For example, a row {name, x, a, b} sets stages
            // stageText[a] and stageText[b] under the name.
            Data.player.GameReset(stageGroup[index][1]);
            Data.levelStage.SetStages(stageGroup[index][0], stageGroup[index].Skip(2).Select(x=>stageText[x]).ToArray());
            nextStep = STEP.FADE_END;
        }

        private int startFrame;

        public void OnSelect(int index)
        {
            //Selectがマウス対応してないから
            if (Time.frameCount - startFrame < 10)
            {
                return;
            }

            // The index is clamped rather than wrapped, so callers can pass anything.
            selectIndex = Mathf.Clamp(index, 0, levels.Length - 1);

            // Nothing changes when the target is not interactable, which is the case for every
            // other button once a level is picked.
            if (!levels[selectIndex].IsInteractable())
            {
                return;
            }

            levels[selectIndex].Select();

            for(int i=0; i<levels.Length; ++i)
            {
                // Every button's animator is updated, so exactly one has isSelect true.
                levels[i].animator.SetBool("isSelect", i == selectIndex);
            }

            for(int i=0; i<grounds.Length; ++i)
            {
                grounds[i].SetActive(i == selectIndex);
            }

            // The skybox only changes when there is one for this index. Otherwise the previous one
            // stays.
            if(selectIndex >= 0 && selectIndex < skyboxes.Length)
            {
                RenderSettings.skybox = skyboxes[selectIndex];
            }
        }
    }
}
