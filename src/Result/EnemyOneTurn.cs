/*
 * Bonus for having at least one turn whose answers were all of the configured enemy type.
 * isReached scans the current stage's answers and stores the size of the largest such turn in
 * count. When isParUnit is set, score multiplies by count, so isReached must be read before score.
 */
using System.Linq;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// あるターンに指定した色の対象しか消さなかったボーナス
	/// </summary>
	public class EnemyOneTurn : Bonus
	{
		[SerializeField]
		private Enemy.TYPE enemyType = Enemy.TYPE.NORMAL;
		[SerializeField]
		private string text = "マトしか倒さなかったターンがある";
		[SerializeField]
		private bool isParUnit = true;
		[SerializeField]
		private int[] scores = { 10, 20, 30 };
		[SerializeField]
		private string ReachedKey = "{0}one";
		/// <summary>
		/// Holds the largest qualifying turn size found by the last isReached call.
		/// </summary>
		int count = 0;

		public override string bonusName { get { return text; } }
		public override bool isReached
		{
			get
			{
				bool isAchived = false;
				var sameTurns = new System.Collections.Generic.List<int>();
				foreach (var turn in Data.player.stages[Data.player.stageNum].answers)
				{
					// A turn holding any NONE entry is skipped entirely.
					if (turn.Contains(Enemy.TYPE.NONE)) continue;

					int targetColorNum = turn.Where(x => x == enemyType).Count();
					// A turn qualifies only if every entry equals enemyType; for example, a turn
					// of three NORMAL entries adds 3.
					if (turn.Count() == targetColorNum)
					{
						sameTurns.Add(targetColorNum);
					}
				}
				if(sameTurns.Count > 0)
				{
					isAchived = true;
					count = sameTurns.Max();
				}
				return isAchived;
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

				// With count 3 on Normal, 20 × 3 gives 60.
				if (isParUnit) score *= count;
				return score;
			}
		}

		public override TYPE type { get { return TYPE.BOTH; } }
		public override string[] allKeys
		{
			get
			{
				string key = string.Empty;
				switch (enemyType)
				{
					case Enemy.TYPE.LEADER: key += "l"; break;
					case Enemy.TYPE.HP: key += "k"; break;
					case Enemy.TYPE.MP: key += "n"; break;
					case Enemy.TYPE.NORMAL: key += "t"; break;
				}

				// For NORMAL the key becomes "tone"; a type with no case leaves just "one".
				return new[] { string.Format(ReachedKey, key) };
			}
		}
		public override string[] reachedKeys { get { return allKeys; } }
	}
}
