/*
 * Runs the endless-mode select screen. Start fades in, sets the player mode, starts the select
 * music and fills each selectable stage from one stage group, chosen by the player's stage number.
 * Update runs a small step machine that waits in IDLE until Load asks for FADE. It then fades out
 * and stops the music, and loads the puzzle scene once the fade has finished. The reset key
 * returns to the title from any step.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Endless {
  [RequireComponent(typeof(StageTextData))]
  public class Root : MonoBehaviour
  {
    //選択できるステージ
    [SerializeField]
    private Stage[] stages;
    StageTextData stageText;
    StageGroupData stageGroup;

    //状態
    enum STEP {
      NONE = -1,

      IDLE,
      FADE,

      NUM,
    }
    STEP nextStep = STEP.IDLE;
    float stepTimer;
    STEP step = STEP.NONE;

    //初期処理
    void Start() {
      Data.fade.FadeStart(new Color(0f, 0f, 0f, 1f), new Color(0f, 0f, 0f, 0f), 0.3f);
      stageText = GetComponent<StageTextData>();
      stageGroup = GetComponent<StageGroupData>();
      Data.player.mode = PlayerData.MODE.ENDLESS;
      AudioManager.Instance.PlayBGM("Select", 0.3f, 0.3f);

      //ステージグループからステージを設定する
      int index = 0;
      // The modulo wraps the stage number into the number of groups: with 3 groups, stage number 4
      // selects group 1.
      var group = stageGroup[Data.player.stageNum % stageGroup.length];
      foreach (Stage stage in stages) {
        stage.SetSTAGE(stageText[group[index]]);
        // The index stops at the group's last ID, so extra stages reuse it: with a two-ID group
        // and three stages, the third stage gets the second ID.
        if (index < group.Count - 1) {
          ++index;
        }
      }
    }

    //更新処理
    void Update() {
      //タイトルに戻る
      if (Data.key.GetKeyDown(KeyData.KEY.RESET)) {
        AudioManager.Instance.StopBGM(0f);
        Application.LoadLevel("Title");
      }

      stepTimer += Time.deltaTime;

      //状態遷移
      if (nextStep != STEP.NONE) {
        // A pending step is applied once: the timer resets and the step's entry action runs, then
        // nextStep goes back to NONE.
        step = nextStep;
        nextStep = STEP.NONE;
        stepTimer = 0f;

        switch (step) {
        case STEP.IDLE:
          break;
        case STEP.FADE:
          Data.fade.FadeStart(new Color(0f, 0f, 0f, 0f), new Color(0f, 0f, 0f, 1f), 0.3f);
          AudioManager.Instance.StopBGM(0.3f);
          break;
        }
      }

      //状態毎の処理
      switch (step) {
      case STEP.FADE:
        // The scene change waits for the fade-out started on entry to FADE to finish.
        if (!Data.fade.isFading) {
          Application.LoadLevel("Puzzle");
        }
        break;
      }
    }

    //ステージの読み込み
    public void Load() {
      AudioManager.Instance.PlaySE("choice");
      // Only accepted while idle with no step pending, so repeated calls can't restart the fade.
      // Disabling every stage's trigger blocks further picks.
      if (nextStep == STEP.NONE && step == STEP.IDLE) {
        foreach (Stage stage in stages) {
          stage.GetComponent<EventTrigger>().enabled = false;
        }
        nextStep = STEP.FADE;
      }
    }
  }
}
