/*
 * Bonus for a stage in which no answer in any turn was a NORMAL or NONE entry. score is a fixed
 * amount chosen by level name.
 */
using System.Linq;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// ミスをしなかったボーナス
	/// </summary>
	public class NoMiss : Bonus
	{
		[SerializeField]
		private int[] scores = { 3000, 6000, 9000 };
		[SerializeField]
		private string ReachedKey = "nomiss";

		public override string bonusName
		{
			get
			{
				return "ミスしない";
			}
		}
		public override bool isReached
		{
			get
			{
				// All is true on an empty sequence, so a stage with no answers qualifies.
				return Data.player.stages[Data.player.stageNum].answers.SelectMany(x => x).All(x => x != Enemy.TYPE.NORMAL && x != Enemy.TYPE.NONE);
			}
		}
		public override int score
		{
			get
			{
				int score = 0;
				// Any level name other than the three listed leaves the score at 0.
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
