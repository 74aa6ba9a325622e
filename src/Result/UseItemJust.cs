/*
 * Bonus for using items exactly useTime times in the stage. isReached totals the use counts into
 * count, which bonusName displays, and score is a fixed amount chosen by level name.
 */
using System.Linq;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// 魔法を指定した数ぴったり使ったかどうか
	/// </summary>
	public class UseItemJust : Bonus
	{
		[SerializeField]
		private int useTime = 6;
		[SerializeField]
		private int[] scores = { 666, 6666, 6666 };
		[SerializeField]
		private string ReachedKey = "magicj{0}";
		private int count;

		public override string bonusName
		{
			get
			{
				var format = "魔法を{0}回使う";
				return string.Format(format, count);
			}
		}
		public override bool isReached
		{
			get
			{
				count = Data.player.stages[Data.player.stageNum].useItems.Sum(x => x.Value);
				// Any count above useTime also fails.
				return count == useTime;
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

		public override string[] allKeys
		{
			get
			{
				var keys = new string[1];
				// Makes only one key, named by the target count, for example "magicj6".
				keys[0] = string.Format(ReachedKey, useTime);
				return keys;
			}
		}
		public override string[] reachedKeys { get { return allKeys; } }
	}
}
