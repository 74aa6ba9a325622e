/*
 * Draws the ranking tables and the name-entry overlay. Each row is a RectTransform whose second
 * and third children hold the name and value Texts; Awake wraps the serialized rows, and length
 * reports how many there are. SetScoreUI fills the rows at once, or starts a coroutine that flips
 * them one after another around the x axis and swaps the text while each row is edge-on, keeping
 * isChanging true for the whole run. Table scores print as integers and times as hundredths with
 * two decimals, and a negative value prints as "---".
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ranking
{
	public class ScoreCanvas : MonoBehaviour
	{
		public struct ScoreUI
		{
			private RectTransform parent;
			private Text _name;
			private Text _score;

			public ScoreUI(RectTransform parent) { this.parent = parent; _name = null; _score = null; }

			public Text name	{ get { _name = _name ?? parent.GetChild(1).GetComponent<Text>(); return _name; } }
			public Text score	{ get { _score = _score ?? parent.GetChild(2).GetComponent<Text>(); return _score; } }
		}

		[SerializeField]
		private Image mask;
		[SerializeField]
		private RectTransform input;
		[SerializeField]
		private Text inputText;
		[SerializeField]
		private Text myScore;
		[SerializeField]
		private Text myTime;
		[SerializeField]
		private RectTransform[] scoreParents;
		[SerializeField]
		private RectTransform[] timeParents;

		private List<ScoreUI> scoreUIs = new List<ScoreUI>();
		private List<ScoreUI> timeUIs = new List<ScoreUI>();


		public bool isChanging { get; private set; }

		public void SetScoreUI(List<RankingData> scores, List<RankingData> times, float animationTime)
		{
			// 足りないとエラーになるので補正する
			var validScores = scores.Take(scoreUIs.Count).ToList();
			var validTimes = times.Take(timeUIs.Count).ToList();

			if (animationTime < 0)
			{
				// 即時描画
				for (int i = 0; i < validScores.Count; i++)
				{
					scoreUIs[i].name.text = validScores[i].userName;
					scoreUIs[i].score.text = validScores[i].score < 0 ? "---" : validScores[i].score.ToString();

					// Times are filled with the score loop's index, so both lists are expected to
					// cover the same rows.
					timeUIs[i].name.text = validTimes[i].userName;
					timeUIs[i].score.text = validTimes[i].score < 0 ? "---" : string.Format("{0:f2}", validTimes[i].score / 100f);
				}
			}
			else
			{
				// 指定ターン時間で描画
				StartCoroutine(ChangeScoreUI(validScores, validTimes, animationTime));
			}
		}
		/// <summary>
		/// A negative rank means that table did not place, and it is left alone.
		/// </summary>
		public void SetUserName(int scoreRank, int timeRank, string name)
		{
			if (scoreRank >= 0)
			{
				scoreRank = Mathf.Clamp(scoreRank, 0, scoreUIs.Count);
				scoreUIs[scoreRank].name.text = name;
			}

			if (timeRank >= 0)
			{
				timeRank = Mathf.Clamp(timeRank, 0, timeUIs.Count);
				timeUIs[timeRank].name.text = name;
			}

			// 名前を入れたので無効化
			for (int i = 0; i < scoreUIs.Count; i++)
			{
				// With rich text off, tags in a typed name show as plain characters instead of
				// styling the row.
				scoreUIs[i].name.supportRichText = false;
				timeUIs[i].name.supportRichText = false;
			}
		}
		/// <summary>
		/// IsRankIn cuts the stored lists to this many rows.
		/// </summary>
		public int length { get { return scoreUIs.Count; } }
		/// <summary>
		/// Showing the field also selects the InputField that is the parent of inputText, so key
		/// input goes straight into it.
		/// </summary>
		public void SetActiveInputField(bool value)
		{
			mask.gameObject.SetActive(value);
			input.gameObject.SetActive(value);
			inputText.gameObject.SetActive(value);

			if (value)
			{
				inputText.transform.parent.GetComponent<InputField>().Select();
			}
		}
		public void SetMyScore(int score) { myScore.text = score.ToString(); }
		public void SetMyTime(int score) { myTime.text = string.Format("{0:f2}", score / 100f); }

		void Awake()
		{
			isChanging = false;
			scoreUIs = scoreParents.Select(x => new ScoreUI(x)).ToList();
			timeUIs = timeParents.Select(x => new ScoreUI(x)).ToList();
		}


		/// <summary>
		/// Splits t evenly over the rows: t = 1 with 5 rows gives 0.2 s per row. Yielding
		/// StartCoroutine waits for each row before the next one starts. Root's IDLE step reads
		/// isChanging to hold off mode changes until the last row is done.
		/// </summary>
		IEnumerator ChangeScoreUI(List<RankingData> scores, List<RankingData> times, float t)
		{
			isChanging = true;

			var dt = t / scores.Count;
			for (int i = 0; i < scores.Count; i++)
			{
				yield return StartCoroutine(RotRankingText(scores[i], times[i], i, dt));
			}

			isChanging = false;
		}
		IEnumerator RotRankingText(RankingData scoreData, RankingData timeData, int index, float time)
		{
			var timer = 0f;
			var rot = Vector3.zero;

			// Half of the row's time turns it away and half turns it back: 0.2 s becomes 0.1 s
			// each way.
			time /= 2f;

			while (true)
			{
				timer += Time.deltaTime;

				// A zero or negative time gives a rate past 1, so the loop exits on the first
				// frame and the row snaps.
				var rate = (0 < time) ? (timer / time) : (1.1f);
				if (rate >= 1f) { break; }

				rate = Mathf.Clamp01(rate);
				var x = Mathf.Lerp(0, 90f, rate);

				// Only the x angle is set; the other Euler angles are read back and kept.
				rot = scoreParents[index].rotation.eulerAngles;
				rot.x = x;
				scoreParents[index].rotation = Quaternion.Euler(rot);

				rot = timeParents[index].rotation.eulerAngles;
				rot.x = x;
				timeParents[index].rotation = Quaternion.Euler(rot);

				yield return null;
			}

			// The loop stops before rate reaches 1, so the angle is set to exactly 90 here; the
			// row is edge-on at that point, so the text swap below is not seen.
			rot = scoreParents[index].rotation.eulerAngles;
			rot.x = 90f;
			scoreParents[index].rotation = Quaternion.Euler(rot);

			rot = timeParents[index].rotation.eulerAngles;
			rot.x = 90f;
			timeParents[index].rotation = Quaternion.Euler(rot);

			scoreUIs[index].name.text = scoreData.userName;
			var temp = scoreData.score;
			scoreUIs[index].score.text = (temp < 0) ? "---" : temp.ToString();

			timeUIs[index].name.text = timeData.userName;
			temp = timeData.score;
			timeUIs[index].score.text = (temp < 0) ? "---" : string.Format("{0:f2}", temp / 100f);

			timer = 0f;
			while (true)
			{
				timer += Time.deltaTime;

				var rate = (0 < time) ? (timer / time) : (1.1f);
				if (rate >= 1f) { break; }

				rate = Mathf.Clamp01(rate);
				var x = Mathf.Lerp(90f, 0, rate);

				rot = scoreParents[index].rotation.eulerAngles;
				rot.x = x;
				scoreParents[index].rotation = Quaternion.Euler(rot);

				rot = timeParents[index].rotation.eulerAngles;
				rot.x = x;
				timeParents[index].rotation = Quaternion.Euler(rot);

				yield return null;
			}

			// Likewise ends exactly flat after the turn back.
			rot = scoreParents[index].rotation.eulerAngles;
			rot.x = 0;
			scoreParents[index].rotation = Quaternion.Euler(rot);

			rot = timeParents[index].rotation.eulerAngles;
			rot.x = 0;
			timeParents[index].rotation = Quaternion.Euler(rot);
		}
	}
}
