/*
 * Bonus for using at least min distinct item kinds in the stage, in tiers of delta kinds each.
 * isReached turns the number of kinds used into a tier stored in count. bonusName, score and
 * reachedKeys all read that tier.
 */
using System.Linq;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// 指定した種類以上の魔法を使ったボーナス
	/// </summary>
	public class UseItemVariation : Bonus
	{
		[SerializeField]
		private int min = 3;
		[SerializeField]
		private int delta = 2;
		[SerializeField]
		private int[] scores = { 1000, 2000, 3000 };
		[SerializeField]
		private string ReachedKey = "magicv{0}";

		int count;

		public override string bonusName
		{
			get
			{
				var format = "魔法を{0}種類以上使った";
				// Shows the threshold for the tier: tier 2 with min 3 and delta 2 reads as 5
				// kinds.
				string str = string.Format(format, (count - 1) * delta + min);

				// When count equals the highest tier that allKeys defines, the all-magic text
				// replaces the threshold.
				if (count == ((Data.magic.length - min) / delta) + 1)
				{
					str = "すべての魔法を使用した";
				}

				return str;
			}
		}
		public override bool isReached
		{
			get
			{
				bool isTrue = false;

				// Counts entries whose use count is positive.
				count = Data.player.stages[Data.player.stageNum].useItems.Where(x => x.Value > 0).Count();
				isTrue = count >= min;
				// Converts kinds to a tier: with min 3 and delta 2, 3 or 4 kinds give tier 1 and 5
				// or 6 give tier 2.
				count = (count - min) / delta;
				count++;
				return isTrue;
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
				score *= count;
				return score;
			}
		}

		public override TYPE type { get { return TYPE.BOTH; } }
		public override string[] allKeys
		{
			get
			{
				// For example, 7 kinds with min 3 and delta 2 give (7 - 3) / 2 + 1 = 3 tiers, with
				// keys magicv1 to magicv3.
				int num = (Data.magic.length - min) / delta;
				num++;
				var keys = new string[num];
				for (int i = 0; i < keys.Length; i++)
				{
					keys[i] = string.Format(ReachedKey, i + 1);
				}
				return keys;
			}
		}
		/// <summary>
		/// Tier 2 reaches magicv1 and magicv2.
		/// </summary>
		public override string[] reachedKeys { get { return allKeys.Take(count).ToArray(); } }
	}
}
