/*
 * Shows one bonus's name and score in a result list row and keeps the score so ScoreUI can sort
 * and add up the rows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Result
{
	public class Node : MonoBehaviour
	{
		[SerializeField]
		private Text bonusName;
		[SerializeField]
		private Text bonusScore;

		public int score { get; private set; }

		public void SetBonus(Bonus bonus)
		{
			bonusName.text = bonus.bonusName;
			score = bonus.score;
			bonusScore.text = bonus.score.ToString();
		}
	}
}
