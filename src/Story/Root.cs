/*
 * Runs the story scene as a sequence of steps. Start counts the cleared stages and marks one story
 * as displayed. Each Update switches to any pending step, runs its setup once in InitStep and then
 * polls it in UpdateStep. The book opens on the chapter for the cleared count and is turned by the
 * player within that chapter's pages. After the fourth chapter it is closed before returning to
 * Title; otherwise the scene fades out to Puzzle.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Story
{
    public class Root : MonoBehaviour
    {
        private enum STEP
        {
            NONE = -1,
            FADE_START,
            IDLE,
            MOVE,
            END_CLOSE,
            END_IDLE,
            FADE_END,
            NUM,
        }

        private STEP step = STEP.NONE;
        private STEP nextStep = STEP.NONE;

        private float stepTimer;
        private Book ccBook;

        // ステージ解いた数
        private int story;
        
        private void Start()
        {
            ccBook = GameObject.FindGameObjectWithTag("Menu").GetComponent<Book>();
            nextStep = STEP.FADE_START;
            // 解いた数を1つづつ調べていって最初に0があれば止める
            story = Data.save.combos.TakeWhile(x => x > 0).Count();
            // ステージモードから来ている状態なので, 解いたステージ数を計算
            // 以下の条件で, 再生するストーリーを変える.
            int idx = 0;
            switch(Data.levelStage.levelName)
            {
                case "Easy":
                    idx = 0;
                    break;
                case "Normal":
                    idx = 1;
                    break;
                case "Hard":
                    idx = Data.save.combos[2] > 0 ? 3 : 2;
                    break;
            }
            Data.story.isDisplayed[idx] = true;
            Data.save.isFirstClear = false;
        }
        
        void Update()
        {
            stepTimer += Time.deltaTime;

            if (Data.key.GetKeyDown(KeyData.KEY.RESET))
            {
                // The reset key leaves for Title at any step except while the scene is fading out
                // or about to.
                if (nextStep != STEP.FADE_END && step != STEP.FADE_END)
                {
                    // 終了
                    Application.LoadLevel("Title");
                }
            }

            // A step set during one frame takes effect on the next Update, where its InitStep runs
            // once before its first UpdateStep.
            if (nextStep != STEP.NONE)
            {
                step = nextStep;
                nextStep = STEP.NONE;
                stepTimer = 0.0f;
                InitStep(step);
            }

            UpdateStep(step);
        }

        private void InitStep(STEP s)
        {
            switch (s)
            {
                case STEP.FADE_START:   // フェードの終了
                    Data.fade.FadeStart(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), 0.3f);
                    // どのストーリのファイルから情報を持ってくるか
                    int cnt = 0;
                    // cnt is the number of pages in the chapters before this one. Only story
                    // counts 0 to 3 set up the book below.
                    for (int i = 0; i < story; i++)
                        cnt += Data.story.GetCount(i);
                    switch (story)
                    {
                        case 0:
                            ccBook.InitBook(-1, ccBook.blankPage, ccBook.blankPage + Data.story.GetCount(story) - 1);
                            break;
                        case 1:
                        case 2:
                        case 3:
                            // With chapters of 3 and 4 pages and story 1, cnt is 3, so InitBook(6,
                            // 4, 10) opens on the last page of chapter 0 with bounds covering
                            // chapters 0 and 1.
                            ccBook.InitBook(((ccBook.blankPage) + cnt - 1), ccBook.blankPage, ccBook.blankPage + cnt + Data.story.GetCount(story) - 1);
                            break;
                    }
                    break;
                case STEP.END_CLOSE:
                    // Forcing lets the turns run past pageIndexMax into the trailing blank pages,
                    // and the step that starts on the book's last entry runs Close.
                    ccBook.SetBook(ccBook.blankPage + 1, true);
                    break;
                case STEP.FADE_END:
                    Data.fade.FadeStart(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.3f);
                    break;
            }
        }

        private void UpdateStep(STEP s)
        {
            switch (s)
            {
                case STEP.FADE_START:
                    if(!Data.fade.isFading)
                    {
                        // For story 0 the book is at -1 with min 4, so the clamp turns this into 5
                        // steps: one opens the book and four pass the blank pages. Otherwise it
                        // turns onto the new chapter's first page.
                        ccBook.SetBook(1);
                        nextStep = STEP.MOVE;
                    }
                    break;
                case STEP.MOVE:
                    if (Input.GetMouseButtonDown(0))
                    {
                        ccBook.Skip();
                    }
                    if (!ccBook.isMoving)
                    {
                        nextStep = STEP.IDLE;
                    }
                    break;
                case STEP.IDLE:
                    // Arrow input rounds to -1, 0 or 1, and a click always means forward.
                    int move = Mathf.RoundToInt(Input.GetAxisRaw("Horizontal"));
                    if(Input.GetMouseButtonDown(0))
                    {
                        move = 1;
                    }
                    if (move != 0)
                    {
                        // At the last allowed page, only the fourth chapter gets the animated
                        // close; the others fade straight out.
                        if (move > 0 && ccBook.isMax)
                        {
                            //最後はストーリは4種類あるので値を変えています
                            if (story == 3)
                            {
                                nextStep = STEP.END_CLOSE;
                            }
                            else
                            {
                                nextStep = STEP.FADE_END;
                            }
                        }
                        else
                        {
                            ccBook.SetBook(move);
                            nextStep = STEP.MOVE;
                        }
                    }
                    break;
                case STEP.END_CLOSE:
                    if (Input.GetMouseButtonDown(0))
                    {
                        // A click snaps the book shut instead of waiting for Close to finish.
                        ccBook.FinishClose();
                    }
                    if (!ccBook.isMoving)
                    {
                        nextStep = STEP.END_IDLE;
                    }
                    break;
                case STEP.END_IDLE:
                    if (Input.anyKeyDown)
                    {
                        nextStep = STEP.FADE_END;
                    }
                    break;
                case STEP.FADE_END:
                    if(!Data.fade.isFading)
                    {
                        if (story == 3)
                        {
                            Application.LoadLevel("Title");
                        }
                        else
                        {
                            Application.LoadLevel("Puzzle");
                        }
                    }
                    break;
            }
        }

    }
}
