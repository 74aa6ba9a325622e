/*
 * Drives the puzzle screen's HUD: the HP, MP and AP bars, the log, score, timer and enemy text,
 * and the panels named in UI, which it shows or hides. The bar setters do nothing while their bar
 * is animating, so a running StartHPAnim or StartMPAnim is not overwritten by the per-frame SetMP
 * call from ItemMenu. Panels are reached through a private indexer that fills the objs table from
 * the serialized fields on first use; UI.NUM only sets the size of that table.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Puzzle
{
    public class Menu : MonoBehaviour
    {
        //--変数--

        public enum UI { LOG, START, ITEM, ITEM_CANCEL, ITEM_USE_CANCEL, ENEMY_INFO, DAMAGE, NUM }

        /// <summary> 上のenumのポインターを取りたかったので </summary>
        bool isSetObjs = false;
        /// <summary>
        /// Sized by UI.NUM so each UI value indexes its own slot.
        /// </summary>
        private GameObject[] objs = new GameObject[(int)UI.NUM];

        private GameObject this[int i]
        {
            get
            {
                // The table is filled on the first access only, so every serialized reference must
                // be assigned by then.
                if (!isSetObjs)
                {
                    objs[(int)UI.START] = start.gameObject;
                    objs[(int)UI.ITEM] = item.gameObject;
                    objs[(int)UI.ITEM_CANCEL] = itemCancel.gameObject;
                    objs[(int)UI.ITEM_USE_CANCEL] = itemUseCancel.gameObject;
                    objs[(int)UI.LOG] = log.gameObject;
                    objs[(int)UI.ENEMY_INFO] = enemyInfo.gameObject;
                    objs[(int)UI.DAMAGE] = damageImage.gameObject;
                    isSetObjs = true;
                }
                return objs[i];
            }
        }

        /// <summary> プレイヤーのHP </summary>
        [SerializeField]
        private UIStatusBar hp;

        /// <summary> プレイヤーのMP </summary>
        [SerializeField]
        private UIStatusBar mp;

        /// <summary> プレイヤーのAP </summary>
        [SerializeField]
        private UIStatusBar ap;

        /// <summary> ログ ※入力制限など </summary>
        [SerializeField]
        private Text log;

        /// <summary> スコア </summary>
        [SerializeField]
        private Text score;

        /// <summary> タイマー </summary>
        [SerializeField]
        private Text timer;

        /// <summary> 敵の情報 </summary>
        [SerializeField]
        private Text enemyInfo;


        /// <summary> スタートボタン </summary>
        [SerializeField]
        private Button start;

        /// <summary> アイテムボタン </summary>
        [SerializeField]
        private Button item;

        /// <summary> アイテムのキャンセルボタン </summary>
        [SerializeField]
        private Button itemCancel;

        /// <summary> アイテムを使った時のキャンセルボタン </summary>
        [SerializeField]
        private Button itemUseCancel;

        /// <summary> ダメージのゲージ </summary>
        [SerializeField]
        private Image damageImage;


        //--関数--

        /// <summary> HPのゲージを動かす ※アニメーションバーを動かして使う </summary>
        public void StartHPAnim(int start, int end)
        {
            // The bar animates from start to end, measured against the current maximum HP.
            hp.AnimationStart(start, end, Data.puzzle.maxHp);
        }

        /// <summary> MPのゲージを動かす ※アニメーションバーを動かして使う </summary>
        public void StartMPAnim(int start, int end)
        {
            mp.AnimationStart(start, end, Data.puzzle.maxMp);
        }

        /// <summary> プレイヤーのHPを設定 </summary>
        public void SetHP(int value)
        {
            // While the bar is animating, direct sets are ignored rather than queued, so the bar
            // shows the animation's end value until the next call.
            if (hp.isAnimating) return;
            hp.SetValue(value, Data.puzzle.maxHp);
            hp.SetText(value, Data.puzzle.maxHp);
        }

        /// <summary> プレイヤーのHPを設定 </summary>
        public void SetHP()
        {
            SetHP(Data.puzzle.hp);
        }

        /// <summary> プレイヤーのMPを設定 </summary>
        public void SetMP(int value)
        {
            if (mp.isAnimating) return;
            mp.SetValue(value, Data.puzzle.maxMp);
            mp.SetText(value, Data.puzzle.maxMp);
        }

        /// <summary> プレイヤーのMPを設定 </summary>
        public void SetMP()
        {
            SetMP(Data.puzzle.mp);
        }

        /// <summary> プレイヤーのAPを設定 </summary>
        public void SetAnswer(int Answer)
        {
            if (ap.isAnimating) return;
            // The bar is filled by Answer out of the required count, while the text gets the
            // remaining count. Example: with answer 5 and Answer 2, the bar gets 2 of 5 and the
            // text gets 3 and 5.
            ap.SetValue(Answer, Data.puzzle.answer);
            ap.SetText(Data.puzzle.answer - Answer, Data.puzzle.answer);
        }

        /// <summary> ログを設定 ※入力制限とか </summary>
        public void SetLog(string txt)
        {
            log.text = txt;
        }

        /// <summary> ログを初期化 </summary>
        public void ResetLog()
        {
            log.text = string.Empty;
        }



        //--ゲーム--

        /// <summary> スコアを設定 </summary>
        public void SetScore(int value)
        {
            score.text = value.ToString();
        }

        /// <summary> タイマーを設定 </summary>
        public void SetTimer(float time)
        {
            // Always two decimals: 3.5 shows as "3.50".
            timer.text = string.Format("{0:f2}", time);
        }


        /// <summary> 敵情報を設定 </summary>
        public void SetEnemyInfo(string txt)
        {
            enemyInfo.text = txt;
        }


        //--UI--

        /// <summary> UIをアクティブ還元 </summary>
        public void SetActive(UI ui, bool value)
        {
            // The enum value is cast to an index into the lazily filled objs table.
            this[(int)ui].SetActive(value);
        }

        /// <summary> ボタンを押した時の動作を動的に設定 </summary>
        public void SetClickEvent(UI ui, bool remove, UnityEngine.Events.UnityAction uAction)
        {
            Button target = null;
            // Only ITEM_USE_CANCEL is mapped to a button here.
            switch (ui)
            {
                case UI.ITEM_USE_CANCEL:
                    target = itemUseCancel;
                    break;
            }

            if (remove)
            {
                // RemoveListener detaches the listener only when it is given the same delegate
                // that was added.
                target.onClick.RemoveListener(uAction);
            }
            else
            {
                target.onClick.AddListener(uAction);
            }
        }
    }
}
