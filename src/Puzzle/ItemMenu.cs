/*
 * Runs the item menu of the puzzle screen as a small state machine. SetActiveTrue opens it in
 * IDLE, where keys move a highlight over a grid of item nodes four wide and mark items for use.
 * USE then runs each marked item in list order, and END restores the menu buttons and calls the
 * callback. Update applies nextStep at the start of a frame, so a state requested during one frame
 * takes effect on the next. Nodes and items are built in Start from Data.player.items at matching
 * indexes, and OnValueChanged relies on that when it compares MP with each item's cost.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Puzzle
{
    public class ItemMenu : MonoBehaviour
    {
        //--変数--

        /// <summary> メニュー </summary>
        [SerializeField]
        private Menu menu;

        //--アイテム欄--

        /// <summary> アイテムを格納する場所 </summary>
        [SerializeField]
        private RectTransform scrollView;

        /// <summary> アイテムのコンテンツ </summary>
        [SerializeField]
        private GridLayoutGroup content;

        /// <summary> アイテムのプレハブ </summary>
        [SerializeField]
        private RectTransform nodePrefab;

        /// <summary> アイテムの説明 </summary>
        [SerializeField]
        private Text explanation;


        /// <summary> ItemMenuのステップ </summary>
        private enum STEP { NONE = -1, IDLE, USE, END, NUM };

        /// <summary> ItemMenuのステップ </summary>
        private STEP step = STEP.NONE, nextStep = STEP.NONE;

        /// <summary> アイテムの配置 </summary>
        private List<Node> nodes = new List<Node>();


        /// <summary> 選択中のアイテム </summary>
        private Node active;

        /// <summary> どのアイテムを使用しているか </summary>
        private int index;

        /// <summary> アイテム使用後の実行メソッド </summary>
        private System.Action callBack;

        /// <summary> アイテムを使用するタイミング </summary>
        private Item.USE itemUseTime;

        /// <summary> 最初のアイテムをアクティブにするまでの待ちフレーム数 </summary>
        private int waitFrames;


        /// <summary> 所持しているアイテム </summary>
        private List<Item> items = new List<Item>();




        /// <summary> 動いているかどうか </summary>
        public bool isMoving
        {
            // True from SetActiveTrue until END has dropped back to NONE, which END does within
            // the same frame.
            get { return step != STEP.NONE || nextStep != STEP.NONE; }
        }


        //--関数--

        /// <summary> 初期化とか </summary>
        private void Start()
        {
            //プレハブを生成
            Create();

            //アクティブ初期化
            menu.SetActive(Menu.UI.ITEM_CANCEL, false);
            // The explanation text sits inside a panel, so its parent is what gets shown and
            // hidden, both here and in the steps below.
            explanation.transform.parent.gameObject.SetActive(false);
            scrollView.gameObject.SetActive(false);
        }

        /// <summary> 更新処理 </summary>
        private void Update()
        {
            //MPの更新
            menu.SetMP();

            //--次に実行的なことをする？--

            if (nextStep != STEP.NONE)
            {
                // nextStep is moved into step and cleared before the switch, so a nextStep set
                // inside the switch, such as USE asking for END, is picked up on the next frame.
                step = nextStep;
                nextStep = STEP.NONE;
                switch (step)
                {
                    //アイテム選択中
                    case STEP.IDLE:
                        //アクティブ設定
                        menu.SetActive(Menu.UI.LOG, false);
                        menu.SetActive(Menu.UI.ITEM, false);
                        menu.SetActive(Menu.UI.ITEM_CANCEL, true);
                        explanation.transform.parent.gameObject.SetActive(true);
                        scrollView.gameObject.SetActive(true);

                        // Restarts the two-frame wait before the first highlight is drawn.
                        waitFrames = 0;
                        break;

                    //決定してアイテムを使用
                    case STEP.USE:

                        //アクティブ設定
                        menu.SetActive(Menu.UI.LOG, true);
                        menu.SetActive(Menu.UI.ITEM_CANCEL, false);
                        explanation.transform.parent.gameObject.SetActive(false);
                        scrollView.gameObject.SetActive(false);


                        //使用するアイテムを探してメソッドを実行
                        //見つからなかったら終了
                        do
                        {
                            // OnUse and OnCancel set index to -1, so the first search checks item
                            // 0, and each later entry into USE resumes after the item just used.
                            // Example: with items 1 and 3 marked, USE runs item 1, then item 3,
                            // then finds nothing and requests END.
                            index++;
                            if (index >= items.Count)
                            {
                                break;
                            }
                        } while (!items[index].willUse);


                        // Running off the end of the list without finding a marked item finishes
                        // the menu. Otherwise the found item runs, and the per-frame USE case
                        // below waits for it to end.
                        if (index >= items.Count)
                        {
                            nextStep = STEP.END;
                        }
                        else
                        {
                            items[index].Use();
                        }
                        // Returning skips the per-frame step switch, so polling of the running
                        // item starts on the next frame.
                        return;

                    //終了
                    case STEP.END:
                        //アクティブ設定
                        menu.SetActive(Menu.UI.LOG, true);
                        menu.SetActive(Menu.UI.ITEM, true);
                        menu.SetActive(Menu.UI.ITEM_CANCEL, false);
                        explanation.transform.parent.gameObject.SetActive(false);
                        scrollView.gameObject.SetActive(false);


                        //終了時に呼び出すメソッドを実行

                        callBack();

                        // Both are cleared after callBack runs, so any step requested inside
                        // callBack is dropped, and isMoving turns false in this same frame.
                        nextStep = STEP.NONE;
                        step = STEP.NONE;
                        break;
                }
            }

            switch (step)
            {
                //アイテム選択
                case STEP.IDLE:

                    //自分がアクティブになるまで少し待ってから、最初のアイテムをアクティブ
                    if (waitFrames < 2)
                    {
                        // Waits two IDLE frames before highlighting. A node highlighted in an
                        // earlier opening is kept; otherwise the first node is used, which needs
                        // at least one item.
                        waitFrames++;
                        if (waitFrames == 2)
                        {
                            if (active == null) active = nodes[0];
                            SetActiveNode(active);
                        }
                    }


                    //--アイテム選択--

                    if (Input.GetButtonDown("Horizontal"))
                    {
                        // i stays 0 when nothing is highlighted yet.
                        int i = 0;
                        if (active != null)
                        {
                            i = nodes.FindIndex(x => x == active);
                        }

                        //右方向
                        if (Input.GetAxisRaw("Horizontal") > 0)
                        {
                            // Moving right past the end of a row of four wraps to the start of the
                            // same row: from 3, i becomes 4, 4 % 4 == 0, and 4 - 4 gives 0. With
                            // 11 nodes, right from 10 gives 11, which is out of range, so i
                            // becomes 8, the first cell of the last row.
                            i++;

                            //行の先頭は、前の行の先頭にループ
                            if (i % 4 == 0)
                                i = Mathf.Clamp(i - 4, 0, nodes.Count - 1);

                            //最後尾に行ったら、最初のアイテムに移動
                            else if (i >= nodes.Count)
                                i = 8;
                        }

                        //左方向
                        else
                        {
                            // Moving left past the start of a row wraps to the end of the same
                            // row: from 4, i becomes 3 and 3 + 4 gives 7. The clamp handles a
                            // short last row: with 11 nodes, left from 8 gives 11, clamped to 10.
                            // In C# -1 % 4 is -1, so leaving cell 0 falls through to the i < 0
                            // case and lands on 3.
                            i--;

                            //行の最後尾は、次の行の最後尾にループ
                            if (i % 4 == 3)
                                i = Mathf.Clamp(i + 4, 0, nodes.Count - 1);

                            //最初尾に行ったら、最後のアイテムに移動
                            else if (i < 0)
                                i = 3;
                        }

                        // The modulo keeps the fixed targets 8 and 3 inside the list when there
                        // are fewer nodes; with 5 nodes, 8 becomes 3.
                        i %= nodes.Count;
                        SetActiveNode(nodes[i]);
                    }

                    else if (Input.GetButtonDown("Vertical"))
                    {
                        int i = 0;
                        if (active != null)
                        {
                            i = nodes.FindIndex(x => x == active);
                        }

                        // The fixed jumps treat the grid as three rows of four with cells 0 to 10.
                        // Up from the top row goes to the same column in the bottom row, and 3
                        // goes to 7 because the bottom row has no fourth cell. Indexes outside 0
                        // to 10 are left unchanged.
                        if (Input.GetAxisRaw("Vertical") > 0)
                        {
                            switch (i)
                            {
                                case 0: i = 8; break;
                                case 1: i = 9; break;
                                case 2: i = 10; break;
                                case 3: i = 7; break;
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                    i -= 4;
                                    break;
                            }
                        }

                        else
                        {
                            switch (i)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                    i += 4;
                                    break;
                                // Down from the bottom row wraps to the top row in the same
                                // column; 7 has no cell below it and wraps to 3.
                                case 7: i = 3; break;
                                case 8: i = 0; break;
                                case 9: i = 1; break;
                                case 10: i = 2; break;
                            }
                        }

                        // Same modulo as for horizontal moves, so a jump to 8, 9 or 10 stays
                        // inside a shorter list.
                        i %= nodes.Count;
                        SetActiveNode(nodes[i]);
                    }




                    //--アイテムを使用予定--

                    else if (Data.key.GetKeyDown(KeyData.KEY.MAGIC) || Data.key.GetKeyDown(KeyData.KEY.MIX))
                    {
                        // active is still null if this key comes before the delayed first
                        // highlight sets it; the key is then ignored.
                        if (active != null && active.isInteractable)
                        {
                            // The highlighted item is switched on before OnUse, so the USE search
                            // finds at least this item even if the player marked nothing else.
                            active.OnValueChanged(true);
                            OnUse();
                        }
                    }
                    break;

                    
                //実際にアイテムを使用
                case STEP.USE:
                    // Shows the running item's text every frame and, once isUsing turns false,
                    // asks USE to search for the next marked item.
                    menu.SetLog(items[index].useExplanation);
                    if (!items[index].isUsing)
                    {
                        nextStep = STEP.USE;
                    }
                    break;
            }
        }


        /// <summary> アイテム欄に独自のパーツを生成 </summary>
        private void Create()
        {
            // Both lists are emptied and then filled in the same loop, so nodes[i] and items[i]
            // always describe the same item.
            nodes.Clear();
            items.Clear();

            //--アイテム生成--
            foreach (var item in Data.player.items)
            {
                RectTransform g = Instantiate(nodePrefab);
                g.SetParent(content.transform, false);

                Node n = g.GetComponent<Node>();
                n.SetItem(item, this);
                // Each toggle change reports back to this menu, so switching any item on refreshes
                // the others and starts use at once.
                n.AddOnValueChanged(OnValueChanged);
                nodes.Add(n);
                items.Add(item);
            }
            // Sets the first interactable states before SetActiveTrue has set itemUseTime.
            OnValueChanged(false);
        }


        /// <summary> アイテム欄を表示 </summary>
        public void SetActiveTrue(Item.USE useTime, System.Action CallBack)
        {
            callBack = CallBack;
            itemUseTime = useTime;

            //--アイテムを全ての使用用にしておく--

            foreach (var node in nodes)
            {
                // Every node is switched off on opening, so no item stays marked from an earlier
                // opening.
                node.Set0();
            }

            // Called with false, so only the interactable states are refreshed and nothing is used.
            OnValueChanged(false);

            nextStep = STEP.IDLE;
        }


        /// <summary> アイテムを使用する </summary>
        public void OnUse()
        {
            AudioManager.Instance.PlaySE("choice");

            nextStep = STEP.USE;

            // -1 makes the do-while in USE start its search at item 0.
            index = -1;
        }

        /// <summary> アイテムを使用せずに終了 </summary>
        public void OnCancel()
        {
            AudioManager.Instance.PlaySE("cancel");

            foreach (var node in nodes)
            {
                node.Set0();
            }

            // Unmarks every item and jumps straight to END, which still runs callBack, so a cancel
            // closes the menu the same way a finished use does.
            index = -1;
            nextStep = STEP.END;
        }

        /// <summary> アイテムをアクティブにする </summary>
        public void SetActiveNode(Node Node)
        {
            active = Node;
            explanation.rectTransform.parent.gameObject.SetActive(true);
            // The explanation panel is moved onto the highlighted node.
            explanation.rectTransform.parent.position = active.transform.position;

            active.SetExplanation(explanation);

            //選択中のアイテムのみアニメーション
            foreach (var node in nodes)
            {
                // Only the highlighted node plays its selected animation, and only while it is
                // interactable.
                node.anim.SetBool("IsSelect", node == active && node.isInteractable);
            }
        }

        /// <summary> アイテムを非アクティブにする </summary>
        public void ResetActiveNode(Node Node)
        {
        }


        /// <summary> アイテムのトグルが変化したとき </summary>
        public void OnValueChanged(bool value)
        {
            //--ステータス--

            int mp = Data.player.mp;

            //--アイテムのインタラクトを消す--

            for (int i = 0; i < nodes.Count; i++)
            {
                // Items whose use time is neither the timing the menu was opened with nor BOTH are
                // switched off and disabled, so they cannot be chosen in this opening.
                if (nodes[i].useTime != itemUseTime && nodes[i].useTime != Item.USE.BOTH)
                {
                    nodes[i].Set0();
                    nodes[i].SetInteractable(false);
                    continue;
                }

                else if (nodes[i].isOn) continue;

                // Items already switched on keep their state; the rest become usable only when
                // current MP covers their cost. Example: with 5 MP, an item needing 5 is enabled
                // and one needing 6 is not.
                nodes[i].SetInteractable(mp >= items[i].need);
            }



            // A toggle switching on starts use immediately; a toggle switching off only refreshes
            // the states above.
            if (value)
            {
                OnUse();
            }
        }
    }
}
