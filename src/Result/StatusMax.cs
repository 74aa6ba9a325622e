/*
 * Bonus for ending the stage with hp, mp or both equal to the player's HP and MP fields, as chosen
 * by status. isReached compares the current values with those fields, and score is a fixed amount
 * chosen by level name.
 */
using UnityEngine;

namespace Result
{
	/// <summary>
	/// HPかMPが最大のまま終わったボーナス
	/// </summary>
	public class StatusMax : Bonus
	{
		private enum STATUS
		{
			HP,
			MP,
			BOTH
		}

		[SerializeField]
		private STATUS status;
		[SerializeField]
		private string text = "HP満タン";
		[SerializeField]
		private int[] scores = { 10000, 18000, 30000 };
		[SerializeField]
		private string ReachedKey = "{0}max";

		public override string bonusName { get { return text; } }
		public override bool isReached
		{
			get
			{
				bool isTrue = false;
				switch (status)
				{
					// The HP and MP cases each require the other stat to differ from its field, so
					// at most one of the HP, MP and BOTH variants is reached at a time.
					case STATUS.HP:
						isTrue = Data.player.mp != Data.player.MP;
						isTrue &= Data.player.hp == Data.player.HP;
						break;
					case STATUS.MP:
						isTrue = Data.player.hp != Data.player.HP;
						isTrue &= Data.player.mp == Data.player.MP;
						break;
					case STATUS.BOTH:
						isTrue = Data.player.hp == Data.player.HP;
						isTrue &= Data.player.mp == Data.player.MP;
						break;
				}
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
				return score;
			}
		}

		/// <summary>
		/// The only bonus in these files that reports LARGE.
		/// </summary>
		public override TYPE type { get { return TYPE.LARGE; } }

		public override string[] allKeys
		{
			get
			{
				string key = string.Empty;
				switch (status)
				{
					case STATUS.HP: key += "h"; break;
					case STATUS.MP: key += "m"; break;
					case STATUS.BOTH: key += "b"; break;
				}

				// For example, BOTH yields "bmax".
				return new[] { string.Format(ReachedKey, key) };
			}
		}
		public override string[] reachedKeys { get { return allKeys; } }
	}

}
