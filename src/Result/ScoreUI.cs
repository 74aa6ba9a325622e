/*
 * Builds and totals the bonus list on the result screen. SetNode adds one Node row per bonus under
 * the scroll content, and CalcScore orders the rows and writes the previous, bonus and total
 * scores. ClearNodes removes the rows so the list can be rebuilt.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Result
{
	public class ScoreUI : MonoBehaviour
	{
		[SerializeField]
		private RectTransform scrollContent;
		[SerializeField]
		private Scrollbar scrollbar;
		[SerializeField]
		private Text scorePre;
		[SerializeField]
		private Text scoreCur;
		[SerializeField]
		private Text scoreSum;
		[SerializeField]
		private RectTransform nodePrefab;

		private List<Node> nodes = new List<Node>();

		/// <summary>
		/// デルタ座標分だけスクロールバーを移動させる関数
		/// </summary>
		/// <param name="scroll">デルタ座標</param>
		public void Scroll(float scroll)
		{
			if (scrollbar != null)
			{
				scrollbar.value += scroll;
			}
		}

		public void SetNode(Bonus bonus)
		{
			// プレハブをインスタンス化する
			var clone = Instantiate(nodePrefab) as RectTransform;

			// オブジェクト系の都合上親はスクロール領域の内容にしておく
			clone.SetParent(scrollContent, false);

			// スコア取得
			var node = clone.GetComponent<Node>();
			nodes.Add(node);
			node.SetBonus(bonus);
		}
		/// <summary>
		/// curScore is set to the bonus total; the return value is preScore plus that total.
		/// </summary>
		public int CalcScore(int preScore, ref int curScore)
		{
			// ボーナスを集計する
			curScore = 0;

			// ソートしてスコア順に描画
			nodes = nodes.OrderBy(x => x.score).ToList();
			foreach (var node in nodes)
			{
				// レイアウト上一番下に持ってくる
				node.transform.SetAsFirstSibling();

				// スコア合計
				curScore += node.score;
			}

			// 合計値を出し描画する
			var sum = preScore + curScore;
			scorePre.text = preScore.ToString();
			scoreCur.text = curScore.ToString();
			scoreSum.text = sum.ToString();

			// 次のシーンに持ってくスコアを返す
			return sum;
		}
		public void ClearNodes()
		{
			foreach (var node in nodes){ Destroy(node.gameObject); }
			nodes.Clear();
		}
	}
}
