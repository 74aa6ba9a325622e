/*
 * Shows the saved high-score and best-time tables for the three difficulty modes and, after a full
 * clear, places the player's result into them. Start loads the per-mode lists from a RankingFile,
 * runs IsRankIn on the score list and on the time list, and opens the name field when either one
 * places. OnEndEdit writes the typed name into the placed rows, and OnInputButton saves the file
 * when anything placed; Update then moves from INPUT to IDLE. In IDLE the Horizontal axis or the
 * toggles switch the shown mode through OnLevelToggle and SetRanking. Update also drives the fade
 * in and the fade out to the next scene.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ranking
{
	public class Root : MonoBehaviour
	{
		enum STEP
		{
			NONE = -1,
			FADE_START,
			INPUT,
			IDLE,
			FADE_END,

			NUM
		};

		[SerializeField]
		private string directoryName = "SaveData";
		[SerializeField]
		private string fileName = "Ranking";
		[SerializeField]
		private Toggle[] levels = new Toggle[(int)DataGlobal.MODE.NUM];
		[SerializeField]
		private ScoreCanvas canvas;

		private STEP step = STEP.NONE;
		private RankingFile file;
		/// <summary>
		/// Keyed by "score" and "time"; each holds one list per mode index, and each list holds
		/// that mode's rows in rank order. A negative score marks an empty row, which is drawn as
		/// "---".
		/// </summary>
		private Dictionary<string, List<List<RankingData>>> datas = new Dictionary<string, List<List<RankingData>>>();

		private RankingData currentScore = new RankingData();
		private RankingData currentTime = new RankingData();
		/// <summary>
		/// Row index where the player's score landed after IsRankIn, or -1 when it did not place;
		/// rankTime works the same way for the time table.
		/// </summary>
		private int rankScore = -1;
		private int rankTime = -1;
		/// <summary>
		/// Not initialised, so it starts at the enum's zero value, FADE_START; the first Update
		/// therefore enters FADE_START and starts the fade in.
		/// </summary>
		private STEP nextStep;
		private bool isRankInScore;
		private bool isRankInTime;
		private int modeIndex;


		/// <summary>
		/// Called with the submitted name. An empty name is ignored and the field stays open.
		/// Otherwise the placed rows are renamed on screen and in datas, and OnInputButton saves
		/// and closes.
		/// </summary>
		public void OnEndEdit(string value)
		{
			if (string.IsNullOrEmpty(value)) { return; }

			canvas.SetUserName(rankScore, rankTime, value);

			// 入力上位の時だけ登録
			if (isRankInScore) { SetName("score", value, rankScore); }
			if (isRankInTime) { SetName("time", value, rankTime); }

			OnInputButton();
		}
		/// <summary>
		/// Also reachable without a name; the placed entry then keeps the placeholder name set in
		/// Start when the file is written.
		/// </summary>
		public void OnInputButton()
		{
			AudioManager.Instance.PlaySE( "choice");

			// 記録更新されていれば
			if (isRankInTime || isRankInScore)
			{
				file.WriteTextFile(datas);
			}

			nextStep = STEP.IDLE;
			canvas.SetActiveInputField(false);
		}
		/// <summary>
		/// Acts only in IDLE, or before the first step starts, so the end button cannot cut into
		/// the fade in, name entry or a fade out already running.
		/// </summary>
		public void OnEndButton()
		{
			if (step == STEP.INPUT) { return; }
			if (step == STEP.FADE_END) { return; }
			if (step == STEP.FADE_START) { return; }

			AudioManager.Instance.PlaySE( "choice");

			nextStep = STEP.FADE_END;
		}
		public void OnEndButton(GameObject other)
		{
			if (step == STEP.INPUT) { return; }
			if (step == STEP.FADE_END) { return; }
			if (step == STEP.FADE_START) { return; }

			other.SetActive(false);
		}
		/// <summary>
		/// Reacts only to a toggle turning on; its GameObject name picks the mode, and an unknown
		/// name keeps the current mode.
		/// </summary>
		public void OnLevelToggle(Toggle toggle)
		{
			if (!toggle.isOn) { return; }

			var level = toggle.name;
			int index = modeIndex;
			switch (level)
			{
			case "Easy":	index = (int)DataGlobal.MODE.EASY;		break;
			case "Normal":	index = (int)DataGlobal.MODE.NORMAL;	break;
			case "Hard":	index = (int)DataGlobal.MODE.HARD;		break;
			}

			// Re-selecting the current mode, as happens when Start sets isOn, returns without
			// sound or redraw.
			if (modeIndex == index) { return; }

			AudioManager.Instance.PlaySE( "choice");

			modeIndex = index;
			// A positive time animates the row flip over one second; Start passes -1 instead to
			// draw at once.
			SetRanking(1f);
		}

		void Start()
		{
			// ファイルクラス
			file = new RankingFile(Application.dataPath + "/" + directoryName, fileName);
			// データ読み込み
			datas = file.ReadTextFile();

			// モードを取得する
			var isClearAllStage = true;
			// Any name other than Easy, Normal or Hard shows the Easy table and leaves both rank
			// flags false, so no entry is added and no name field opens.
			switch (Data.levelStage.levelName)
			{
			case "Easy":	{ modeIndex = (int)DataGlobal.MODE.EASY;	} break;
			case "Normal":	{ modeIndex = (int)DataGlobal.MODE.NORMAL;	} break;
			case "Hard":	{ modeIndex = (int)DataGlobal.MODE.HARD;	} break;

			default:
				{
					modeIndex = (int)DataGlobal.MODE.EASY;
					isClearAllStage = false;
				}
				break;
			}

			if (isClearAllStage)
			{
				// 書き込むランキングの取得
				var scoreData = datas["score"][modeIndex];
				// The placed row carries this rich-text placeholder until OnEndEdit replaces it
				// with the typed name.
				currentScore.userName = "<color=yellow>New</color>";
				currentScore.score = Data.player.score;
				canvas.SetMyScore(currentScore.score);

				// スコアを登録するかどうか
				isRankInScore = IsRankIn(ref scoreData, ref rankScore, currentScore, x => x);
				if (isRankInScore)
				{
					datas["score"][modeIndex] = scoreData;
				}

				// 計測時間を登録するかどうか
				currentTime = currentScore;
				// Time is kept in hundredths of a second: a timer of 12.347 becomes 1235 and shows
				// as 12.35.
				currentTime.score = Mathf.RoundToInt(Data.player.timer * 100);
				canvas.SetMyTime(currentTime.score);

				// ソート用にデータを変更した物を作る
				var timeData = datas["time"][modeIndex].Select(x => (x.score < 0 ? new RankingData(x.userName, int.MaxValue) : x)).ToList();

				// Negating the key makes the descending sort put the shortest time first. E.g.
				// [1234, Max, Max] with 1500: -Max < -1500, so it places, giving [1234, 1500, Max]
				// and rankTime 1.
				isRankInTime = IsRankIn(ref timeData, ref rankTime, currentTime, x => -x);
				if (isRankInTime)
				{
					// 戻す
					timeData = timeData.Select(x => (x.score == int.MaxValue ? new RankingData(x.userName, -1) : x)).ToList();
					datas["time"][modeIndex] = timeData;
				}
			}

			// ボタン有効
			levels[modeIndex].isOn = true;
			// スコア描画
			SetRanking(-1f);

			// 入力UI
			canvas.SetActiveInputField(isRankInScore || isRankInTime);
		}
		
		void Update()
		{
			// The reset key starts the fade out from any step, including name entry, and nothing
			// is saved on this path.
			if (Data.key.GetKeyDown(KeyData.KEY.RESET))
			{
				nextStep = STEP.FADE_END;
			}

			#region StateChanger
			if (nextStep != STEP.NONE)
			{
				step = nextStep;
				nextStep = STEP.NONE;

				switch (step)
				{
				case STEP.FADE_START:
					{
						Data.fade.FadeStart(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), 0.5f);
					}
					break;

				case STEP.FADE_END:
					{
						// The white fade matches the Story branch taken in the FADE_END updater
						// below.
						if (Data.save.isFirstClear && Data.levelStage.levelName == "Hard")
						{
							Data.fade.FadeStart(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f);
						}
						else
						{
							Data.fade.FadeStart(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), 0.5f);
						}
					}
					break;
				}
			}
			#endregion

			#region StateUpdater
			switch (step)
			{
			case STEP.FADE_START:
				{
					if (!Data.fade.isFading)
					{
						// 入力モードへ遷移
						if (isRankInScore || isRankInTime) { nextStep = STEP.INPUT; }
						// 待機モードへ遷移
						else { nextStep = STEP.IDLE; }
					}
				}
				break;

			case STEP.INPUT:
				{
				}
				break;

			case STEP.IDLE:
				{
					// The raw axis rounds to -1, 0 or 1, giving one mode step at a time. Waiting
					// for isChanging lets each flip finish before the next step, and the clamp
					// stops at the ends.
					if (!canvas.isChanging)
					{
						float h = Input.GetAxisRaw("Horizontal");
						int index = modeIndex + Mathf.RoundToInt(h);
						if (index != modeIndex)
						{
							index = Mathf.Clamp(index, 0, levels.Length - 1);
							levels[index].isOn = true;
						}
					}
				}
				break;

			case STEP.FADE_END:
				{
					if (!Data.fade.isFading)
					{
						if (Data.save.isFirstClear && Data.levelStage.levelName == "Hard")
						{
							Application.LoadLevel("Story");
						}
						else
						{
							Application.LoadLevel("Title");
						}
					}
				}
				break;
			}
			#endregion
		}


		/// <summary>
		/// A negative t draws the rows at once; a positive one animates them over t seconds.
		/// </summary>
		void SetRanking(float t)
		{
			// スコア描画
			canvas.SetScoreUI(datas["score"][modeIndex], datas["time"][modeIndex], t);
		}
		/// <summary>
		/// Places only when current strictly beats some entry under sortKey, so a tie with the last
		/// entry does not place. The list is re-sorted by descending key and cut to the number of
		/// display rows. rankIndex is current's position, or -1.
		/// </summary>
		bool IsRankIn(ref List<RankingData> rankingData, ref int rankIndex, RankingData current, System.Func<int, int> sortKey)
		{
			var isRankIn = rankingData.Any(x => sortKey(x.score) < sortKey(current.score));

			// もし超えたのなら (<の部分を<=にすると記録当時に新記録の時だけ上書きさせる)
			if (isRankIn)
			{
				// データに現在のスコアを登録して、ソートして、切り取る
				rankingData.Add(current);
				rankingData = rankingData.OrderByDescending(x => sortKey(x.score)).Take(canvas.length).ToList();

				// 記録更新したランキングインデックスを取得しておく
				rankIndex = rankingData.IndexOf(current);
			}
			else
			{
				rankIndex = -1;
			}

			return isRankIn;
		}
		/// <summary>
		/// Rebuilds the mode's list, swapping only the row at rank for a new entry with the typed
		/// name and the same score.
		/// </summary>
		void SetName(string dataKey, string name, int rank)
		{
			// 名前を入力
			datas[dataKey][modeIndex] = datas[dataKey][modeIndex].Select((x, i) => (i == rank ? new RankingData(name, x.score) : x)).ToList();
		}
	}
}
