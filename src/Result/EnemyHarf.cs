/*
 * Bonus for breaking at least half, but not all, of the stage's enemies. isReached reads the
 * puzzle size, the missed-enemy count and the current stage's break tallies from Data. score
 * returns a fixed amount chosen by level name.
 */
using System.Linq;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// 敵を半分以上倒したボーナス
	/// </summary>
	public class EnemyHarf : Bonus
	{
		[SerializeField]
		private int[] scores = { 1000, 2000, 3000 };
		[SerializeField]
		private string ReachedKey = "harf";

		public override string bonusName { get { return "敵を半分以上倒した"; } }
		public override bool isReached
		{
			get
			{
				if (Data.stage.puzzleSize <= 2) return false;

				int allEnemy = Data.stage.puzzleSize;
				// Counts the cells on the surface of an n×n×n cube: n=3 gives 27 - 1 = 26, and n=4
				// gives 64 - 8 = 56.
				allEnemy = allEnemy * allEnemy * allEnemy - (allEnemy - 2) * (allEnemy - 2) * (allEnemy - 2);
				allEnemy -= Data.stage.enemyMissNum;
				int count = Data.player.stages[Data.player.stageNum].breakBlocks.Sum(x => x.Value);
				// Half is rounded up, so totals of 26 and 25 both need 13 breaks; breaking every
				// counted enemy does not qualify.
				return count >= (allEnemy % 2 == 0 ? allEnemy / 2 : allEnemy / 2 + 1) && count != allEnemy;
			}
		}
		public override int score
		{
			get
			{
				int score = 0;
				switch (Data.levelStage.levelName)
				{
					case "Easy": score = scores[0]; break;
					case "Normal": score = scores[1]; break;
					case "Hard": score = scores[2]; break;
				}
				return score;
			}
		}

		public override TYPE type { get { return TYPE.BOTH; } }

		public override string[] allKeys { get{ return new[] { ReachedKey }; } }
		public override string[] reachedKeys { get { return new[] { ReachedKey }; } }
	}
}
