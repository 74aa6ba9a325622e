/*
 * Bonus for using items at most max times in the stage. isReached totals the use counts into
 * count, which bonusName, score and reachedKeys all read, so isReached must run first.
 */
using System.Linq;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// 魔法を指定した数以下に使ったボーナス
	/// </summary>
	public class UseItemCount : Bonus
	{
		[SerializeField]
		private int max = 5;
		[SerializeField]
		private int[] scores = { 1000, 2500, 5000 };
		[SerializeField]
		private string ReachedKey = "magic{0}";
		private int count;

		public override string bonusName
		{
			get
			{
				var format = "魔法を{0}回使用した";
				string str = string.Format(format, count);
				// Zero uses gets its own text in place of the count.
				if (count == 0) str = "魔法を使わない";
				return str;
			}
		}
		public override bool isReached
		{
			get
			{
				count = 0;
				count = Data.player.stages[Data.player.stageNum].useItems.Sum(x => x.Value);
				return count <= max;
			}
		}
		public override int score
		{
			get
			{
				// Fewer uses score more: with max 5, two uses on Normal give (5 + 1 - 2) × 2500 =
				// 10000.
				int score = max + 1 - count;
				switch (Data.levelStage.levelName)
				{
					case "Easy": score *= scores[0]; break;
					case "Normal": score *= scores[1]; break;
					case "Hard": score *= scores[2]; break;
				}
				return score;
			}
		}

		public override TYPE type { get { return TYPE.BOTH; } }

		public override string[] allKeys
		{
			get
			{
				// Makes one key per possible count, magic0 through magic{max}.
				var keys = new string[max + 1];
				for (int i = 0; i < keys.Length; i++)
				{
					keys[i] = string.Format(ReachedKey, i);
				}
				return keys;
			}
		}
		/// <summary>
		/// Key magic{i} is reached with at most i uses, so count uses reach magic{count} to magic{max}.
		/// </summary>
		public override string[] reachedKeys { get { return allKeys.Skip(count).ToArray(); } }
	}
}
