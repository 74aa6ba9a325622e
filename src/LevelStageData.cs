/*
 * Holds the ordered stage list for the chosen level and copies one stage's settings into the
 * shared StageData reached through Data.stage. SetStages must run first: until then length throws
 * and SetStageData does nothing.
 */
using UnityEngine;

public class LevelStageData : MonoBehaviour {
    
	Endless.STAGE[] stages;

    /// <summary>
    /// レベルステージのステージ数を返す
    /// </summary>
	public int length { get { return stages.Length; } }

    /// <summary>
    /// レベルモードで使用するステージを設定
    /// </summary>
    /// <param name="levelName">設定するレベル名</param>
    /// <param name="stages">使用するステージの配列</param>
	public void SetStages(string levelName, params Endless.STAGE[] stages)
	{
		this.levelName = levelName;
		// The array reference is stored as passed, so if the caller passed an existing array,
		// later edits to it show through here.
		this.stages = stages;
	}
	
    /// <summary>
    /// 使用しているステージデータ(パズルサイズ、被ダメージなど)を指定したインデックスのものにする
    /// </summary>
    /// <param name="index"></param>
	public void SetStageData(int index)
	{
		if (stages == null) 
		{
			return;
		}
		// An out-of-range index, a missing list or a missing StageData all leave the current stage
		// settings untouched.
		if (index < 0 || index >= stages.Length) 
		{
			return;
		}
		if (Data.stage == null)
        {
            return;
        }
		Data.stage.puzzleSize = stages[index].puzzleSize;
		Data.stage.amountID = stages[index].amountID;
		Data.stage.damageMin = stages[index].damage_min;
		Data.stage.damageMax = stages[index].damage_max;
		Data.stage.rotSpeedRank = stages[index].rotSpeedRank;
		Data.stage.bombNum = stages[index].bombNum;
		Data.stage.enemyHpNum = stages[index].enemyHpNum;
		Data.stage.enemyMpNum = stages[index].enemyMpNum;
		Data.stage.enemySHpNum = stages[index].enemySHpNum;
		Data.stage.enemySMpNum = stages[index].enemySMpNum;
		Data.stage.enemyMissNum = stages[index].enemyMissNum;
		Data.stage.mixID = stages[index].mixID;
	}

    /// <summary>
    /// 使用しているレベルステージ名
    /// </summary>
	public string levelName
	{
		get;
		private set;
	}
}
