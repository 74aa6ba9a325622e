/*
 * Bonus for a stage where the set of enemy types answered across all turns equals the configured
 * set exactly. isReached compares both sets as distinct arrays sorted in descending order, and
 * score picks a fixed amount by level. allKeys builds the key from one letter per type.
 */
using System.Linq;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// 敵を特定の種類に絞ったかどうか
	/// </summary>
	public class EnemyOnly : Bonus
	{
		[SerializeField]
		private string text = "リーダーねらいぅち";
		[SerializeField]
		private Enemy.TYPE[] types = new Enemy.TYPE[1];
		[SerializeField]
		private int[] scores = { 4000, 6000, 8000 };
		[SerializeField]
		private string ReachedKey = "{0}only";

		public override string bonusName { get { return text; } }
		public override bool isReached
		{
			get
			{
				bool isTrue = true;

				var all = Data.player.stages[Data.player.stageNum].answers.SelectMany(x => x).Distinct().OrderByDescending(x => (int)x).ToArray();
				// Overwrites types with its filtered, deduplicated and sorted form, dropping NONE
				// and NUM, so allKeys later reads that order.
				types = types.Where(x => x != Enemy.TYPE.NONE && x != Enemy.TYPE.NUM).Distinct().OrderByDescending(x => (int)x).ToArray();
				// NONE is not filtered from the answers, so an answered NONE makes the sets
				// differ.
				isTrue = all.SequenceEqual(types);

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

		public override TYPE type { get { return TYPE.BOTH; } }
		public override string[] allKeys
		{
			get
			{
				string key = string.Empty;
				foreach(var type in types)
				{
					switch (type)
					{
						case Enemy.TYPE.LEADER: key += "l"; break;
						case Enemy.TYPE.HP: key += "k"; break;
						case Enemy.TYPE.MP: key += "n"; break;
						case Enemy.TYPE.NORMAL: key += "t"; break;
					}
				}

				// Letters follow the order in types; LEADER alone gives "lonly".
				return new[] { string.Format(ReachedKey, key) };
			}
		}
		public override string[] reachedKeys { get { return allKeys; } }
	}
}
