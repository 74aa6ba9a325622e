/*
 * Holds the current stage settings with their defaults and clamps each value to a fixed range when
 * it is assigned. Damage is rolled between its bounds on every read, and rotation speed is derived
 * from the rank. The character values come from a ReadAmount component by amountID, with 3 as the
 * fallback. Mix data is looked up by mixID in a ReadMix created on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageData : MonoBehaviour
{
  //レンジ
  public readonly IVector2 puzzle_size_range = new IVector2(2, 5);
  public readonly IVector2 damage_range = new IVector2(1, 99);
  public readonly IVector2 speed_rank_range = new IVector2(1, 7);
  public readonly IVector2 bomb_range = new IVector2(1, 99);
  public readonly IVector2 enemy_hp_range = new IVector2(0, 99);
  public readonly IVector2 enemy_mp_range = new IVector2(0, 99);

  //フィールドサイズのデフォルト値
  private int puzzle_size = 3;

  //敵の攻撃力のデフォルト値
  private int _damageMin = 3;
  private int _damageMax = 3;

  //回転速度のデフォルト値
  public readonly float speed_par_rank = 0.2f;
  private int speed_rank = 1;

  //爆弾の数のデフォルト値
  private int bomb = 2;

  //味方側の体力のデフォルト値
  private int enemy_hp = 3;
  private int enemy_shp = 3;

  //敵側の体力のデフォルト値
  private int enemy_mp = 3;
  private int enemy_smp = 3;

  //敵同士が重なりを許可する数
  private int enemy_miss = 3;

  //読み込むIDの最大ID
  public string amountID { get; set; }
  /// <summary>
  /// Fetched from the same GameObject on first use and then cached.
  /// </summary>
  ReadAmount amount {
    get {
      if (_amount == null) {
        _amount = GetComponent<ReadAmount>();
      }
      return _amount;
    }
  }
  ReadAmount _amount;
  public int EnemyHP {
    get {
      // Any exception thrown during the lookup gives 3, the same as the matching default fields.
      try {
        return amount[amountID].enemyHP;
      }
      catch {
        return 3;
      }
    }
  }
  public int EnemySHP {
    get {
      try {
        return amount[amountID].enemySHP;
      }
      catch {
        return 3;
      }
    }
  }
  public int EnemyMP {
    get {
      try {
        return amount[amountID].enemyMP;
      }
      catch {
        return 3;
      }
    }
  }
  public int EnemySMP {
    get {
      try {
        return amount[amountID].enemySMP;
      }
      catch {
        return 3;
      }
    }
  }

  //読み込むIDの最大ID
  public string mixID { get; set; }
  ReadMix readMix {
    get {
      // Built once, on first use, with readMixOut passed to its constructor.
      _readMix = _readMix ?? new ReadMix(readMixOut);
      return _readMix;
    }
  }
  ReadMix _readMix;
  public List<ReadMix.MixData> mixData {
    get {
      return readMix[mixID];
    }
  }
  public int timeOfMix {
    get {
      return mixData.Count;
    }
  }


  //パズルのサイズ
  public int puzzleSize {
    get {
      return puzzle_size;
    }
    set {
      puzzle_size = Mathf.Clamp(value, puzzle_size_range.x, puzzle_size_range.y);
    }
  }

  //敵の攻撃力
  //下限
  public int damageMin {
    private get {
      return _damageMin;
    }
    set {
      // Clamped to damage_range. The two bounds are clamped separately, so setting one never
      // adjusts the other.
      _damageMin = Mathf.Clamp(value, damage_range.x, damage_range.y);
    }
  }
  //上限
  public int damageMax {
    private get {
      return _damageMax;
    }
    set {
      _damageMax = Mathf.Clamp(value, damage_range.x, damage_range.y);
    }
  }
  //攻撃力
  public int damage {
    get {
      // The +1 makes the integer range inclusive: min 3 and max 5 give 3, 4 or 5, rolled again on
      // every read.
      return Random.Range(damageMin, damageMax + 1);
    }
  }

  //回転速度
  public float rotSpeed {
    get {
      // A higher rank gives a smaller value: with a top rank of 7 and 0.2 per rank, rank 1 gives
      // 1.4 and rank 7 gives 0.2.
      return (speed_rank_range.y - speed_rank + 1) * speed_par_rank;
    }
  }
  public int rotSpeedRank {
    get {
      return speed_rank;
    }
    set {
      speed_rank = Mathf.Clamp(value, speed_rank_range.x, speed_rank_range.y);
    }
  }

  //爆弾の数
  public int bombNum {
    get {
      return bomb;
    }
    set {
      bomb = Mathf.Clamp(value, bomb_range.x, bomb_range.y);
    }
  }

  //味方側の敵の数
  public int enemyHpNum {
    get {
      return enemy_hp;
    }
    set {
      enemy_hp = Mathf.Clamp(value, enemy_hp_range.x, enemy_hp_range.y);
    }
  }
  public int enemySHpNum {
    get {
      return enemy_shp;
    }
    set {
      enemy_shp = Mathf.Clamp(value, enemy_hp_range.x, enemy_hp_range.y);
    }
  }
  public int enemyMpNum {
    get {
      return enemy_mp;
    }
    set {
      enemy_mp = Mathf.Clamp(value, enemy_mp_range.x, enemy_mp_range.y);
    }
  }
  public int enemySMpNum {
    get {
      return enemy_smp;
    }
    set {
      enemy_smp = Mathf.Clamp(value, enemy_mp_range.x, enemy_mp_range.y);
    }
  }

  //サブ敵キャラの存在許可数
  [SerializeField] private bool readMixOut = true;
  public int enemyMissNum {
    get {
      return enemy_miss;
    }
    set {
      // Uses fixed bounds of 0 to 7 instead of one of the range fields.
      enemy_miss = Mathf.Clamp(value, 0, 7);
    }
  }
  /// <summary>
  /// Integer pair used as an inclusive range, with x as the minimum and y as the maximum.
  /// </summary>
  public struct IVector2 {
    public int x;
    public int y;
    public IVector2(int X, int Y) {
      x = X;
      y = Y;
    }
  }
}
