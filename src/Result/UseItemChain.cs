/*
 * Bonus for using the configured item keys back to back within one run of the stage's item log.
 * isReached splits the log at null entries into comma-joined strings and builds the target
 * sequence. When considerOrder is false, it builds one sequence for every ordering that GetOrder
 * produces. It then checks whether any run contains one of them, and score is a fixed amount
 * chosen by level name.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// 魔法を連続して指定した数以上使ったボーナス
	/// </summary>
	public class UseItemChain : Bonus
	{
		[SerializeField]
		private string BonusName = string.Empty;
		[SerializeField]
		private string[] itemKeys = { "FreeHint", "XRay" };
		[SerializeField]
		private bool considerOrder = true;
		[SerializeField]
		private int[] scores = { 500, 1000, 1500 };
		[SerializeField]
		private string ReachedKey = "magicch";


		public override string bonusName { get { return BonusName; } }
		public override bool isReached
		{
			get
			{
				bool isTrue = false;
				var strs = new List<string>();
				string str = string.Empty;
				foreach (var item in Data.player.stages[Data.player.stageNum].items)
				{
					// A null entry ends the current run, so a chain never spans it.
					if (item == null)
					{
						strs.Add(str);
						str = string.Empty;
						continue;
					}

					str += "," + item.itemKey;
				}
				// Adds the last run, which no null entry closes.
				strs.Add(str);

				var finds = new List<string>();
				if (!considerOrder)
				{
					var orders = GetOrder(itemKeys.ToList());
					foreach(var order in orders)
					{
						string keys = string.Empty;
						foreach(var one in order)
						{
							keys += "," + one;
						}
						finds.Add(keys);
					}
				}
				else
				{
					string keys = string.Empty;
					foreach(var itemKey in itemKeys)
					{
						keys += "," + itemKey;
					}
					finds.Add(keys);
				}
				foreach (var find in finds)
				{
					// Matching is by substring: with itemKeys FreeHint and XRay, the run
					// ",A,FreeHint,XRay,B" contains ",FreeHint,XRay".
					isTrue = strs.Any(x => x.IndexOf(find) >= 0);
					if (isTrue) break;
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

		public override TYPE type { get { return TYPE.BOTH; } }

		public override string[] allKeys { get { return new[] { ReachedKey }; } }
		public override string[] reachedKeys { get { return allKeys; } }

		/// <summary>
		/// listの順列巡回列に似たもの
		/// </summary>
		private List<List<string>> GetOrder(List<string> original)
		{
			List<List<string>> output = new List<List<string>>();
			output.Add(original.ToList());
			// Starts from the original order and swaps positions from the second-to-last one
			// backward; lists with fewer than two keys come back unchanged.
			output = GetOrder(output, original.Count - 2, original.Count);
			return output;
		}
		/// <summary>
		/// For each position, working from right to left, adds a copy of every list so far with
		/// that position swapped against each later one. For A,B,C this yields ABC and ACB, then
		/// BAC, CAB, CBA and BCA, giving all n! orderings.
		/// </summary>
		private List<List<string>> GetOrder(List<List<string>> original, int index, int max)
		{
			// Copies the input so the loop reads only the previous level's lists while it appends
			// to output.
			var output = original.ToList();
			if(index < 0)
			{
				return output;
			}
			for(int i=index+1;i<max;i++)
			{
				foreach(var o in original)
				{
					var arr = o.ToArray();
					var str = arr[i];
					arr[i] = arr[index];
					arr[index] = str;
					output.Add(arr.ToList());
				}
			}
			return GetOrder(output, index - 1, max);
		}

	}
}
