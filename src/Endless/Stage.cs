/*
 * Holds one endless stage's rolled settings and shows a short summary of them on a selectable
 * panel. SetSTAGE copies a STAGE in and clamps size and speed to the ranges in Data.stage. It then
 * shares the cube's surface blocks out among the miss, bomb and character counts in a fixed order,
 * and shows size, speed and bomb count. SetStageData copies the kept values into Data.stage.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Endless {
  public struct STAGE {
    public int puzzleSize { get; set; }
    public string amountID { get; set; }
    public int damage_min { get; set; }
    public int damage_max { get; set; }
    public int rotSpeedRank { get; set; }
    public int bombNum { get; set; }
    public int enemyHpNum { get; set; }
    public int enemySHpNum { get; set; }
    public int enemyMpNum { get; set; }
    public int enemySMpNum { get; set; }
    public int enemyMissNum { get; set; }
    public string mixID { get; set; }

    //コンストラクタ
    public STAGE(string amountID, int size, int speed, int damageMin, int damageMax, int bomb, int enemyHp, int enemySHp, int enemyMp, int enemySMp, int enemyMiss, string mixID) : this() {
      this.amountID = amountID;
      puzzleSize = size;
      rotSpeedRank = speed;
      damage_min = damageMin;
      damage_max = damageMax;
      bombNum = bomb;
      enemyHpNum = enemyHp;
      enemySHpNum = enemySHp;
      enemyMpNum = enemyMp;
      enemySMpNum = enemySMp;
      enemyMissNum = enemyMiss;
      this.mixID = mixID;
    }
  }

  [RequireComponent(typeof(EventTrigger))]
  public class Stage : MonoBehaviour
  {
    [SerializeField]
    private Number size;
    [SerializeField]
    private Number speed;
    [SerializeField]
    private Number bomb;

    /// <summary>
    /// A private copy, changed by the clamping in SetSTAGE and read by SetStageData.
    /// </summary>
    STAGE stage;

    //初期処理
    void Start() {
      // Turns the trigger back on; Root.Load switches it off on every stage once a stage is
      // chosen.
      gameObject.GetComponent<EventTrigger>().enabled = true;
    }

    //ステージ情報の設定
    public void SetSTAGE(STAGE stage) {
      this.stage = stage;
      // Size is clamped first because the shell count below depends on it, and every later count
      // is bounded by that count.
      this.stage.puzzleSize = Mathf.Clamp(this.stage.puzzleSize, Data.stage.puzzle_size_range.x, Data.stage.puzzle_size_range.y);
      this.stage.rotSpeedRank = Mathf.Clamp(this.stage.rotSpeedRank, Data.stage.speed_rank_range.x, Data.stage.speed_rank_range.y);

      //表面のブロック数
      int n = this.stage.puzzleSize;
      // Counts the blocks on the outer shell of an n×n×n cube: n = 3 gives 27 − 1 = 26, and n = 2
      // gives 8 − 0 = 8.
      int rest = n * n * n - (n - 2) * (n - 2) * (n - 2);

      // Each count is capped by what remains, in the order miss, bomb, MP, SMP, HP, SHP, so
      // earlier counts take priority. Example: n = 3 and miss 5 leave 21; a bomb count of 30 is
      // cut to 21, leaving nothing for the character counts.
      this.stage.enemyMissNum = Mathf.Clamp(this.stage.enemyMissNum, 0, rest);
      rest -= this.stage.enemyMissNum;
      this.stage.bombNum = Mathf.Clamp(this.stage.bombNum, Data.stage.bomb_range.x, rest);
      rest -= this.stage.bombNum;
      this.stage.enemyMpNum = Mathf.Clamp(this.stage.enemyMpNum, Data.stage.enemy_mp_range.x, rest);
      rest -= this.stage.enemyMpNum;
      this.stage.enemySMpNum = Mathf.Clamp(this.stage.enemySMpNum, Data.stage.enemy_mp_range.x, rest);
      rest -= this.stage.enemySMpNum;
      this.stage.enemyHpNum = Mathf.Clamp(this.stage.enemyHpNum, Data.stage.enemy_hp_range.x, rest);
      rest -= this.stage.enemyHpNum;
      this.stage.enemySHpNum = Mathf.Clamp(this.stage.enemySHpNum, Data.stage.enemy_hp_range.x, rest);

      //表示
      size.SetNum(this.stage.puzzleSize);
      speed.SetNum(this.stage.rotSpeedRank);
      bomb.SetNum(this.stage.bombNum);
    }

    //ステージデータに反映
    public void SetStageData() {
      // Copies every field of the held STAGE, including the damage bounds and the mix ID that
      // SetSTAGE leaves unclamped.
      Data.stage.amountID = stage.amountID;
      Data.stage.puzzleSize = stage.puzzleSize;
      Data.stage.damageMax = stage.damage_max;
      Data.stage.damageMin = stage.damage_min;
      Data.stage.rotSpeedRank = stage.rotSpeedRank;
      Data.stage.bombNum = stage.bombNum;
      Data.stage.enemyHpNum = stage.enemyHpNum;
      Data.stage.enemySHpNum = stage.enemySHpNum;
      Data.stage.enemyMpNum = stage.enemyMpNum;
      Data.stage.enemySMpNum = stage.enemySMpNum;
      Data.stage.enemyMissNum = stage.enemyMissNum;
      Data.stage.mixID = stage.mixID;
    }
  }
}
