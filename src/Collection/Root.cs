/*
 * Runs the collection screen as a small state machine of fade in, idle and fade out, and builds
 * the bonus lists when the fade in begins. For each level, Create compares the saved obtainable
 * bonuses with the saved collection keys. From this it works out the completion percentage and
 * which entries show details, then hands both to BonusUI. While idle, Update turns scroll and
 * direction input into BonusUI calls. OnReturn starts the fade out, and the title scene loads once
 * it ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using Result;

namespace Collection
{
    public class Root : MonoBehaviour
    {
        [SerializeField]
        BonusUI bonusUI;

        /// <summary>
        /// Maps each collected key to its level bit mask. Rebuilt in Create from the save data.
        /// </summary>
        Dictionary<string, int> keys = new Dictionary<string,int>();

        List<Bonus> bonuses = new List<Bonus>();

        enum STEP
        {
            NONE = -1,
            FADE_START,
            IDLE,
            FADE_END,
            NUM,
        };
        STEP step = STEP.NONE;
        /// <summary>
        /// Starts at FADE_START so the first Update enters it. Steps change only through nextStep.
        /// </summary>
        STEP nextStep = STEP.FADE_START;

        public void SetBonus(Bonus bonus)
        {
            bonuses.Add(bonus);
        }

        public void OnReturn()
        {
            AudioManager.Instance.PlaySE("choice");
            nextStep = STEP.FADE_END;
        }

        private void Start()
        {
            
        }

        void Update()
        {
            // The reset key loads the title at once from any step, with no fade.
            if (Data.key.GetKeyDown(KeyData.KEY.RESET))
            {
                Application.LoadLevel("Title");
            }

            // A pending step is entered here once, at the start of a frame, so its setup runs a
            // single time before the per-frame handling below.
            if (nextStep != STEP.NONE)
            {
                step = nextStep;
                nextStep = STEP.NONE;

                switch (step)
                {
                    case STEP.FADE_START:
                        Data.fade.FadeStart(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.3f);
                        Create();
                        break;

                    case STEP.FADE_END:
                        Data.fade.FadeStart(new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f), 0.3f);
                        break;
                }
            }

            switch (step)
            {
                case STEP.FADE_START:
                    if (!Data.fade.isFading)
                    {
                        nextStep = STEP.IDLE;
                    }
                    break;

                case STEP.IDLE:
                    bonusUI.Scroll(Input.GetAxis("MouseWheel"));
                    bonusUI.Scroll(Input.GetAxisRaw("Vertical") * 0.03f);

                    // Level switching waits until the current slide has finished, since
                    // ChangeLevel ignores requests made during a slide.
                    if (!bonusUI.isChanging)
                    {
                        bonusUI.ScrollIndexChange(Mathf.RoundToInt(Input.GetAxisRaw("Horizontal")));
                    }
                    break;

                case STEP.FADE_END:
                    if (!Data.fade.isFading)
                    {
                        Application.LoadLevel("Title");
                    }
                    break;
            }
        }

        private void Create()
        {
            // ToDictionary throws on a duplicate key, so each collected key must appear only once
            // in the save.
            keys = Data.save.collections.ToDictionary(x => x.key, x => x.mode);

            int[] percents = new int[(int)DataGlobal.MODE.NUM];
            {
                for (int i = 0; i < (int)DataGlobal.MODE.NUM; ++i)
                {
                    // Levels are bit flags: level 0 is 1, level 1 is 2 and level 2 is 4. Each is
                    // tested against both the bonus mode and the collected mode.
                    int mode = (int)Mathf.Pow(2, i);
                    int num = Data.save.explanations.Where(x => ((x.mode & mode) != 0)).Where(x => keys.ContainsKey(x.key) && ((keys[x.key] & mode) != 0)).Count();
                    int all = Data.save.explanations.Where(x => ((x.mode & mode) != 0)).Count();
                    // If a level has all its bonuses collected, or none defined, the rate stays
                    // 100 and the division is skipped. For example, 3 of 4 gives 0.75, shown as
                    // 75.
                    float percent = 1.0f;
                    if (num < all)
                    {
                        percent = num / (float)all;
                        percent = Mathf.Clamp01(percent);
                    }
                    percents[i] = Mathf.RoundToInt(percent * 100);

                    List<BonusExplanation> explanations = Data.save.explanations.Where(x => ((x.mode & mode) != 0))
                                                                                .Select(x => 
                                                                                        {
                                                                                            BonusExplanation explanation = new BonusExplanation ();
                                                                                            // Names are stored per level, so x.name needs an
                                                                                            // entry at every index i whose bit is set in the
                                                                                            // bonus mode.
                                                                                            explanation.name = x.name[i];
                                                                                            if (keys.ContainsKey(x.key) && ((keys[x.key] & mode) != 0))
                                                                                            {
                                                                                                // Scores may have fewer entries than there are
                                                                                                // levels. The last entry is then reused, so a single
                                                                                                // score serves every level.
                                                                                                explanation.score = x.score[Mathf.Clamp(i, 0, x.score.Count - 1)];
                                                                                                explanation.need = x.need;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                // Uncollected bonuses get the "???" marker, which
                                                                                                // Node shows greyed.
                                                                                                explanation.score = "???";
                                                                                                explanation.need = "???";
                                                                                            }
                                                                                            return explanation;
                                                                                        }).ToList();

                    bonusUI.SetNodes(i, explanations);
                }
            }

            bonusUI.percents = percents;
            bonusUI.combos = Data.save.combos;

            // Plays no sound here. This call shows the stats for the toggled level and slides to
            // it.
            bonusUI.OnLevelSelect(false);
        }
    }
}
