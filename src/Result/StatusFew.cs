/*
 * Bonus for ending with the player's HP or MP, as chosen by status, within the range min to max.
 * isReached stores that value in count, and score rises as count falls, so isReached must be read
 * before score. The display text and the score are both picked by level name.
 */
using UnityEngine;

namespace Result
{
	/// <summary>
	/// HPかMPが指定した数以下のまま終わったボーナス
	/// </summary>
	public class StatusFew : Bonus
	{
		private enum STATUS
		{
			HP,
			MP,
		}

		[SerializeField]
		private STATUS status;
		[SerializeField]
		private string[] texts = { "満身創痍", "満身創痍", "満身創痍" };
		[SerializeField]
		private TYPE Type = TYPE.BOTH;
		[SerializeField]
		private int min = 1, max = 5;
		[SerializeField]
		private int[] scores = { 1000, 1000, 1000 };
		[SerializeField]
		private bool isParUnit = true;
		[SerializeField]
		private string ReachedKey = "{0}few";
		private int count;

		public override string bonusName
		{
			get
			{
				var num = 0;
				switch (Data.levelStage.levelName)
				{
					case "Easy": num = 0; break;
					case "Normal": num = 1; break;
					case "Hard": num = 2; break;
				}
				// An unknown level name falls back to the first text.
				return texts[num];
			}
		}
		public override bool isReached
		{
			get
			{
				count = 0;
				switch (status)
				{
					case STATUS.HP: count = Data.player.hp; break;
					case STATUS.MP: count = Data.player.mp; break;
				}
				// Both bounds are inclusive: with min 1 and max 5, values 1 to 5 qualify and 0
				// does not.
				bool isTrue = count <= max;
				isTrue &= count >= min;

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
				// Lower values pay more: with max 5, count 1 gives 1000 × 5 and count 5 gives 1000
				// × 1.
				if (isParUnit) score *= (max + 1) - count;
				return score;
			}
		}

		/// <summary>
		/// Unlike the other bonuses in these files, the type is set in the inspector.
		/// </summary>
		public override TYPE type { get { return Type; } }

		public override string[] allKeys
		{
			get
			{
				string key = string.Empty;
				switch (status)
				{
					case STATUS.HP: key += "h"; break;
					case STATUS.MP: key += "m"; break;
				}
				return new[] { string.Format(ReachedKey, key) };
			}
		}
		public override string[] reachedKeys { get { return allKeys; } }
	}
}
