/*
 * Runs one puzzle stage as a step machine driven from Update. It fades in, shows the cube for
 * memorizing, then fades and mixes it. After that come rounds of picking blocks to attack, with an
 * enemy attack after each set of picks, until getBomb reaches Data.puzzle.bombNum or HP reaches 0.
 * A change of step is requested by writing nextStep; the next Update applies it, resets stepTimer,
 * refreshes the menu through SetUI, runs that step's entry code and returns, so per-frame polling
 * for the new step starts one frame later. Results go into Data.player for the current stage
 * before the scene changes to Result or Title.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Puzzle {
    [RequireComponent(typeof(Cube))]
    public class Root : MonoBehaviour {
        private Cube cube;
        /// <summary>
        /// Start looks this up through the object tagged "Menu", so the scene needs such an object
        /// with a Menu component.
        /// </summary>
        private Menu menu;
        private CameraControl cameraControl;

        [SerializeField]
        private Hint hint;
        [SerializeField]
        private ItemMenu itemMenu;
        [SerializeField]
        private GameOverCanvas gameOverCanvas;

        /// <summary>
        /// Block clicked during ANSWER; SetUI and the ATTACK entry both read it, so it must be set
        /// before ATTACK is entered.
        /// </summary>
        private Block attackedBlock;

        /// <summary>
        /// Records the phase the item menu is opened from: BEFORE once the cube is shown, AFTER
        /// once answering has begun. It also decides whether closing the menu returns to SHOW or to
        /// ANSWER.
        /// </summary>
        private Item.USE useTime;

        /// <summary>
        /// Current step; nextStep holds a pending change, and NONE means none is pending.
        /// </summary>
        private STEP step = STEP.NONE;
        private STEP nextStep = STEP.NONE;
        /// <summary>
        /// Seconds since the current step was entered, summed from Time.deltaTime; several steps
        /// advance on their own after 2 or 5 seconds of it.
        /// </summary>
        private float stepTimer = 0.0f;

        private enum STEP {
            NONE = -1,
            WAIT,
            START_FADE,
            BLOCK_START_FADE,
            SHOW,
            ITEM,
            ITME_IDLE,
            BLOCK_END_FADE,
            MIX,
            ANSWER,
            ATTACK,
            ENEMY_ATTACK,
            END,
            END_FADE,
            NUM,
        };
        /// <summary>
    /// 経過時間
    /// </summary>
        private float timer {
            get {
                // Real seconds since startTime, so Time.timeScale has no effect; startTime is
                // reset when the opening fade ends, so the fade is not counted.
                return Time.realtimeSinceStartup - startTime;
            }
        }
        private float startTime;
        /// <summary>
        /// 解答数　パズルを開放した数
        /// </summary>
        private int answer;
        /// <summary>
        /// ターン数
        /// </summary>
        private int turn;
        /// <summary>
        /// 爆弾ゲット
        /// </summary>
        private int getBomb {
            get {
                int ret = 0;
                // Counts the leaders broken in the current stage from its breakBlocks map, giving
                // 0 until a LEADER entry exists; a stage is cleared once this reaches
                // Data.puzzle.bombNum.
                Dictionary<Enemy.TYPE, int> breakBlocks = Data.player.stages[Data.player.stageNum].breakBlocks;
                if(breakBlocks.ContainsKey(Enemy.TYPE.LEADER)) {
                    ret = breakBlocks[Enemy.TYPE.LEADER];
                }
                return ret;
            }
        }

        /// <summary>
        /// ダメージ数
        /// </summary>
        private int damage;
        private void Start() {
            this.cube = GetComponent<Cube>();
            this.menu = GameObject.FindGameObjectWithTag("Menu").GetComponent<Menu>();
            this.cameraControl = Camera.main.GetComponent<CameraControl>();

            this.answer = 0;
            this.turn = 0;

            // The first Update picks this up and runs the START_FADE entry.
            this.nextStep = STEP.START_FADE;

            this.useTime = Item.USE.NONE;
            // Passes the puzzle counts from Data.puzzle to the cube before any step runs.
            this.cube.SetBombAndItem(Data.puzzle.bombNum, Data.puzzle.enemyHpNum, Data.puzzle.enemySHpNum, Data.puzzle.enemyMpNum, Data.puzzle.enemySMpNum);

            this.startTime = Time.realtimeSinceStartup;
            AudioManager.Instance.StopBGM(0f);
            // The track name is the level name followed by "Play".
            string bgmName = Data.levelStage.levelName + "Play";
            AudioManager.Instance.PlayBGM(bgmName, 0.3f, 0.3f);
        }


        private void Update() {
            this.stepTimer += Time.deltaTime;

            if(Data.key.GetKeyDown(KeyData.KEY.RESET)) {
                AudioManager.Instance.StopBGM(0f);
                cube.Destroy();
                Application.LoadLevel("Title");
            }
            // SetUI runs before the entry switch, which matters for ENEMY_ATTACK: SetUI sets
            // damage, which the entry then subtracts. The return skips the per-frame part for this
            // frame.
            if(this.nextStep != STEP.NONE) {
                this.step = this.nextStep;

                this.nextStep = STEP.NONE;
                this.stepTimer = 0.0f;
                this.SetUI();

                switch(this.step) {
                    // ツール処理
                    case STEP.START_FADE:
                        // White fade when coming from the Story scene, black otherwise; both go
                        // from opaque to clear in 0.3 s.
                        switch(Data.scene.preLevelName) {
                            case "Story":
                                Data.fade.FadeStart(new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.3f);
                                break;
                            default:
                                Data.fade.FadeStart(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.3f);
                                break;
                        }
                        break;
                    case STEP.BLOCK_START_FADE:
                        cube.Show(false);
                        this.cube.Fade(1.0f, 100.0f / 255.0f, 0.7f);
                        break;
                    case STEP.SHOW:
                        // Items picked from SHOW are marked BEFORE, and closing the item menu then
                        // leads back to SHOW.
                        this.useTime = Item.USE.BEFORE;
                        this.cube.ResetBlockColor(false);
                        this.cube.Show(true);
                        this.cameraControl.isActive = true;
                        break;
                    case STEP.ITEM:
                        // The callback handed to itemMenu is what leaves ITME_IDLE, which has no
                        // polling branch. It goes to SHOW, or to ANSWER when the menu was opened
                        // after answering began.
                        System.Action showEvent = new System.Action(() => { this.nextStep = STEP.SHOW; });
                        if(this.useTime == Item.USE.AFTER) {
                            showEvent = new System.Action(() => { this.nextStep = STEP.ANSWER; });
                        }
                        this.itemMenu.SetActiveTrue(this.useTime, showEvent);
                        this.nextStep = STEP.ITME_IDLE;
                        break;
                    case STEP.ITME_IDLE:
                        this.cameraControl.isActive = false;
                        break;
                    case STEP.BLOCK_END_FADE:
                        cube.Show(false);
                        this.cube.Fade(100.0f / 255.0f, 1.0f, 0.5f);
                        break;
                    // ツール処理終わり
                    case STEP.MIX:
                        this.cube.ResetBlockColor(true);
                        // MIX lasts until cube.isMoving turns false, and ANSWER follows.
                        this.cube.Mix();
                        this.cameraControl.isActive = true;
                        break;
                    case STEP.ANSWER:
                        // From here on, items count as AFTER. The checks below end the round as
                        // soon as the step is entered if a limit is already met, for example after
                        // returning from the item menu.
                        this.useTime = Item.USE.AFTER;
                        this.cameraControl.isActive = true;
                        // Example: bombNum 3 and getBomb 3 go to END. Otherwise, with
                        // Data.puzzle.answer 2 and answer 2, answer resets to 0 and the enemy
                        // attacks.
                        if(this.getBomb >= Data.puzzle.bombNum) {
                            this.nextStep = STEP.END;
                            this.hint.ClearHints();
                        }
                        else if(this.answer >= Data.puzzle.answer) {
                            this.answer = 0;
                            this.nextStep = STEP.ENEMY_ATTACK;
                            this.hint.ClearHints();
                        }
                        break;
                    case STEP.ATTACK:
                        // The pick is counted before Hit, so the ATTACK polling below already sees
                        // it; the hints are recalculated only when Hit returns true.
                        this.answer++;
                        if(attackedBlock.Hit()) {
                            this.hint.ReCalc();
                        }
                        break;
                    case STEP.ENEMY_ATTACK:
                        this.cameraControl.isActive = false;
                        if(!Data.player.isNoDamage) {
                            // The old HP is kept so the menu can animate from it to the new value;
                            // with isNoDamage set, HP is left alone.
                            int befoirHp = Data.player.hp;
                            Data.player.hp -= this.damage;
                            this.menu.StartHPAnim(befoirHp, Data.player.hp);
                        }
                        break;
                    case STEP.END:

                        cube.Show(true);
                        cube.Fade(1.0f, 100.0f / 255.0f, 0.5f);
                        this.cameraControl.isActive = true;

                        // A clear stores the flag, turn count and time; a loss stores the flag and
                        // time but leaves clearTurn as it was. Either way this stage's time is
                        // added to the running total in Data.player.timer.
                        if(this.getBomb >= Data.puzzle.bombNum) {
                            Data.player.stages[Data.player.stageNum].isClear = true;
                            Data.player.stages[Data.player.stageNum].clearTurn = this.turn;
                            Data.player.stages[Data.player.stageNum].clearTime = this.timer;
                            Data.player.timer += this.timer;
                        }
                        else {
                            Data.player.stages[Data.player.stageNum].isClear = false;
                            Data.player.stages[Data.player.stageNum].clearTime = this.timer;
                            Data.player.timer += this.timer;
                        }

                        Data.player.stages[Data.player.stageNum].AddAnswers();
                        break;
                    case STEP.END_FADE:
                        // Fades to black over 0.3 s while the music stops; END_FADE polling
                        // changes the scene once the fade is done.
                        Data.fade.FadeStart(new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f), 0.3f);
                        AudioManager.Instance.StopBGM(0.3f);
                        break;
                    default:
                        break;
                }
                return;
            }

            menu.SetHP();
            menu.SetAnswer(this.answer);
            // The live clock shows the running total plus this stage's time. It is frozen during
            // START_FADE, before startTime is reset, and during END and END_FADE, after this
            // stage's time was already added to Data.player.timer, where adding it again would
            // count it twice.
            switch(this.step) {
                case STEP.END:
                case STEP.END_FADE:
                case STEP.START_FADE:
                    break;
                default:
                    menu.SetTimer(Data.player.timer + this.timer);
                    break;
            }
            switch(this.step) {
                case STEP.START_FADE:
                    if(Data.fade.isFading == false) {
                        this.nextStep = STEP.BLOCK_START_FADE;
                        // The stage clock starts here, once the screen is visible.
                        this.startTime = Time.realtimeSinceStartup;
                    }
                    break;
                case STEP.BLOCK_START_FADE:
                    if(cube.isFading == false) {
                        this.nextStep = STEP.SHOW;
                    }
                    break;
                case STEP.SHOW:
                    break;
                case STEP.ITEM:
                    if(this.itemMenu.isMoving == false) {
                        switch(this.useTime) {
                            case Item.USE.BEFORE:
                                this.nextStep = STEP.SHOW;
                                break;
                            case Item.USE.AFTER:
                                this.nextStep = STEP.ANSWER;
                                break;
                            default:
                                break;
                        }

                    }
                    break;
                case STEP.BLOCK_END_FADE:
                    if(cube.isFading == false) {
                        this.nextStep = STEP.MIX;
                    }
                    break;
                case STEP.MIX:
                    if(cube.isMoving == false) {
                        this.nextStep = STEP.ANSWER;
                    }
                    break;
                case STEP.ANSWER:
                    this.menu.SetAnswer(this.answer);
                    // SelectBlock polls the mouse every frame and requests ATTACK on a left click
                    // over a block.
                    this.SelectBlock();
                    break;
                case STEP.ATTACK:
                    // Advances on a click, the MIX key or after 2 seconds. A clear is checked
                    // before the pick limit, so a pick that meets both ends the stage rather than
                    // starting an enemy attack.
                    if(Input.GetMouseButtonDown(0) || Data.key.GetKeyDown(KeyData.KEY.MIX) || this.stepTimer > 2.0f) {
                        if(this.getBomb >= Data.puzzle.bombNum) {
                            this.nextStep = STEP.END;
                            this.hint.ClearHints();
                        }
                        else if(this.answer >= Data.puzzle.answer) {
                            this.answer = 0;
                            this.nextStep = STEP.ENEMY_ATTACK;
                            this.hint.ClearHints();
                        }
                        else {
                            this.nextStep = STEP.ANSWER;
                        }
                    }

                    break;
                case STEP.ENEMY_ATTACK:
                    // The damage indicator shown by SetUI is hidden again after 0.15 s.
                    if(this.stepTimer > 0.15f) {
                        this.menu.SetActive(Menu.UI.DAMAGE, false);
                    }

                    // HP at 0 ends the stage at once; otherwise input or 2 seconds start a new
                    // turn from BLOCK_START_FADE. Both paths count the turn, append a null entry
                    // to this stage's items list and call TurnReset.
                    if(Data.player.hp <= 0) {
                        this.turn++;
                        Data.player.stages[Data.player.stageNum].items.Add(null);
                        Data.player.TurnReset();
                        this.nextStep = STEP.END;
                    }
                    else if(Input.GetMouseButtonDown(0) || Data.key.GetKeyDown(KeyData.KEY.MIX) || this.stepTimer > 2.0f) {
                        this.turn++;
                        Data.player.stages[Data.player.stageNum].items.Add(null);
                        Data.player.TurnReset();
                        this.nextStep = STEP.BLOCK_START_FADE;
                    }
                    break;
                case STEP.END:
                    // Waits for a click, the MIX key or 5 seconds.
                    if(Input.GetMouseButtonDown(0) || Data.key.GetKeyDown(KeyData.KEY.MIX) || this.stepTimer > 5.0f) {
                        this.nextStep = STEP.END_FADE;
                    }
                    break;
                case STEP.END_FADE:
                    // The cube is destroyed before loading; HP at 0 returns to Title, otherwise
                    // the Result scene follows.
                    if(Data.fade.isFading == false) {
                        this.cube.Destroy();
                        if(Data.player.hp <= 0) {
                            Application.LoadLevel("Title");
                        }
                        else {
                            Application.LoadLevel("Result");
                        }
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Runs on each step change, before that step's entry code. It hides the four
        /// step-dependent menu parts, refreshes the enemy list, then shows parts and writes the log
        /// for the new step; steps without a case get an empty log.
        /// </summary>
        private void SetUI() {
            this.menu.SetActive(Menu.UI.START, false);
            this.menu.SetActive(Menu.UI.ITEM, false);
            this.menu.SetActive(Menu.UI.ITEM_USE_CANCEL, false);
            this.menu.SetActive(Menu.UI.DAMAGE, false);

            this.menu.SetEnemyInfo(this.GetEnemyInfo());

            string log = string.Empty;
            switch(this.step) {
                case STEP.START_FADE:
                    // Shows the carried-over score and total time before this stage's clock runs.
                    this.menu.SetScore(Data.player.score);
                    this.menu.SetTimer(Data.player.timer);
                    break;
                case STEP.BLOCK_START_FADE:
                    break;
                case STEP.SHOW:
                    this.menu.SetActive(Menu.UI.START, true);
                    this.menu.SetActive(Menu.UI.ITEM, true);
                    log = "リーダー（赤）の場所を覚えてください\n";
                    break;
                case STEP.ITEM:
                    break;
                case STEP.ITME_IDLE:
                    break;
                case STEP.BLOCK_END_FADE:
                    break;
                case STEP.MIX:
                    break;
                case STEP.ANSWER:
                    this.menu.SetActive(Menu.UI.ITEM, true);
                    log = "攻撃する場所を選んで左クリック\n";
                    break;
                case STEP.ATTACK:
                    log = "攻撃\n";
                    // Reads attackedBlock, which SelectBlock set before requesting ATTACK.
                    log += string.Format("{0}を倒した\n", this.attackedBlock.enemy.enemyName);
                    log += attackedBlock.enemy.dropMessage;
                    // SetUI runs before Hit, so getBomb does not yet count this hit; adding 1 asks
                    // whether this strike downs the last leader. Example: bombNum 3 and getBomb 2
                    // print the line.
                    if(this.attackedBlock.enemy.enemyType == Enemy.TYPE.LEADER && (this.getBomb + 1) >= Data.puzzle.bombNum) {
                        log += "敵のリーダーをすべて倒した\n";
                    }
                    break;
                case STEP.ENEMY_ATTACK:
                    log = "敵の攻撃\n";
                    if(Data.player.isNoDamage) {
                        log += "ダメージを受けなかった";
                    }
                    else {
                        this.menu.SetActive(Menu.UI.DAMAGE, true);
                        AudioManager.Instance.PlaySE("damage");
                        // damage is set here and subtracted by the ENEMY_ATTACK entry, which runs
                        // after this method.
                        this.damage = Data.puzzle.damage;
                        log += string.Format("{0}のダメージを受けた！\n", this.damage);
                        // HP has not been reduced yet, so it is compared with the coming damage.
                        // Example: hp 10 and damage 10 start the game-over effect.
                        if(Data.player.hp <= this.damage) {
                            log += "HPが0になった\n";
                            this.gameOverCanvas.FadeStart();
                            AudioManager.Instance.PlaySE("GameOver");
                        }
                    }
                    break;
                case STEP.END:
                    if(this.getBomb >= Data.puzzle.bombNum) {
                        log = "敵のリーダーをすべて倒した";
                    }
                    else {
                        log = "そして世界は赤く染まった";
                    }
                    break;
                case STEP.END_FADE:
                    break;
                default:
                    break;
            }
            this.menu.SetLog(log);
        }

        /// <summary>
        /// Builds one "name&lt;TAB&gt;count" line per enemy type, in enum order up to NUM, and
        /// skips types whose cube.CountEnemy is 0.
        /// </summary>
        private string GetEnemyInfo() {
            string ret = string.Empty;
            for(int type = 0; type < (int)Enemy.TYPE.NUM; type++) {
                int num = cube.CountEnemy((Enemy.TYPE)type);
                if(num == 0) {
                    continue;
                }
                ret += string.Format("{0}\t{1}\n", cube.GetEnemyName((Enemy.TYPE)type), num);
            }

            return ret;
        }

        private void SelectBlock() {
            // All highlights are cleared every frame and only the block under the mouse is
            // highlighted again; with no block there, nothing is highlighted and a click does
            // nothing.
            this.cube.ResetBlockColor(false);

            Block block = this.GetBlock();

            if(block == null) { return; }

            this.cube.SetSelectMaterial(block);

            if(Input.GetMouseButtonDown(0)) {
                this.nextStep = STEP.ATTACK;
                this.attackedBlock = block;
            }
        }

        private Block GetBlock() {
            Block block = null;
            // Casts from the mouse position against the "Block" layer only, with no distance
            // limit, and also requires the hit object's tag to be "Block"; otherwise null is
            // returned.
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            int layerMask = LayerMask.GetMask(new string[] { "Block" });
            if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
                if(hit.transform.gameObject.tag == "Block") {
                    block = hit.transform.GetComponent<Block>();
                }
            }

            return block;
        }

        public void OnStart() {
            AudioManager.Instance.PlaySE("choice");
            // Only requests the change; Update applies it on the next frame.
            this.nextStep = STEP.BLOCK_END_FADE;
        }

        public void OnItem() {
            AudioManager.Instance.PlaySE("choice");
            // Requests ITEM, which opens the item menu on the next Update.
            this.nextStep = STEP.ITEM;
        }
    }
}
