/*
 * Bonus that is always reached and scores the average number of non-NORMAL hits per turn on a log₂
 * scale. isReached computes both the average shown by bonusName and the rounded point returned by
 * score, so it must be read before either of them.
 */
using System.Linq;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// 平均命中数のボーナス
	/// </summary>
	public class HitAverage : Bonus
	{
		[SerializeField]
		private string format = "平均命中数{0:F2}";
		[SerializeField]
		private int[] scores = { 10, 20, 30 };
		[SerializeField]
		private string ReachedKey = "ave";
		private float ave;
		int point = 0;

		public override string bonusName { get { return string.Format(format, ave); } }
		public override bool isReached
		{
			get
			{
				bool isTrue = true;
				var counts = new System.Collections.Generic.List<int>();
				var turns = Data.player.stages[Data.player.stageNum].answers;
				foreach(var turn in turns)
				{
					int c = turn.Where(x=>x != Enemy.TYPE.NONE).Where(x => x != Enemy.TYPE.NORMAL).Count();
					// A turn is counted as 0 when 30% or less of its non-NONE entries are
					// non-NORMAL; for example, 1 of 4 is 0.25, which gives 0.
					if(1f * c / turn.Where(x => x != Enemy.TYPE.NONE).Count() <= 0.3f)
					{
						c = 0;
					}
					counts.Add(c);
				}
				// Average throws on an empty sequence, so a stage with no turns fails here.
				ave = counts.Average(x => (float)x);

				// Takes log₂ of the clamped average: 4 gives 2, and anything below 0.05 gives
				// about -4.32, so the score can be negative.
				float powed = Mathf.Log(Mathf.Clamp(ave, 0.05f, 16)) / Mathf.Log(2);
				int s = 0;
				switch (Data.levelStage.levelName)
				{
					case "Easy": s = scores[0]; break;
					case "Normal": s = scores[1]; break;
					case "Hard": s = scores[2]; break;
				}
				float lerp = s * powed;
				// Rounds to a multiple of 10: on Normal, an average of 3 gives 20 × 1.585 = 31.7,
				// which becomes 30.
				point = Mathf.RoundToInt(lerp / 10) * 10;

				return isTrue;
			}
		}
		public override int score { get { return point; } }

		public override TYPE type { get { return TYPE.BOTH; } }

		public override string[] allKeys { get { return new[] { ReachedKey }; } }
		public override string[] reachedKeys { get { return allKeys; } }
	}
}
