namespace Endless {
  /// <summary>
  /// One concrete stage setup drawn from the min/max table.
  /// </summary>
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
}
