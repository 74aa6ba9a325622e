/*
 * Runs the result screen: it plays the clear music, clears and stops the particle systems it
 * finds, and steps through fade in, idle and fade out. On entering the fade in, SetScoreUI lists
 * the reached bonuses and records their collection keys under the current level's bit.
 * ScoreUI.CalcScore then adds the bonus total to the player's score and to the current stage's
 * score. While idle the list scrolls; OnNext starts the fade out, after which the stage state is
 * reset and the next scene is chosen from the play mode, hit points and stage count. SetCombos
 * keeps the best combo per level and sets the first-clear flag that leads to Story.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Result
{
	public class Root : MonoBehaviour
	{
		enum STEP
		{
			NONE = -1,
			FADE_START,
			IDLE,
			FADE_END,

			NUM
		};

		[HideInInspector]
		public List<Bonus> bonuses = new List<Bonus>();
		[SerializeField]
		private ScoreUI scoreUI;

		private STEP step = STEP.NONE;
		private STEP nextStep = STEP.NONE;

		// Use this for initialization
		void Start()
		{
			AudioManager.Instance.StopBGM(0f);
			AudioManager.Instance.PlayBGM("Clear", 0.5f, 0.5f);

			// Relase Effect
			var particles = FindObjectsOfType<ParticleSystem>();
			foreach(var r in particles)
			{
				r.Clear();
				r.Stop();
			}

			// FadeIn
			nextStep = STEP.FADE_START;
		}

		// Update is called once per frame
		void Update()
		{
			// ReturnTitle
			if (Data.key.GetKeyDown(KeyData.KEY.RESET))
			{
				// The reset key leaves at once, skipping both the fade and the stage reset done in
				// FADE_END.
				AudioManager.Instance.StopBGM(0f);
				if (Data.save.isFirstClear && Data.levelStage.levelName == "Hard")
				{
					Application.LoadLevel("Story");
				}
				else
				{
					Application.LoadLevel("Title");
				}
			}


			#region StateChanger
			// 状態変化用関数
			if (nextStep != STEP.NONE)
			{
				step = nextStep;
				nextStep = STEP.NONE;

				switch (step)
				{
				case STEP.FADE_START:
					{
						// SetScoreUI must run first because it creates the nodes that CalcScore
						// sorts and adds up.
						SetScoreUI();
						var addScoreValue = 0;
						Data.player.score = scoreUI.CalcScore(Data.player.score, ref addScoreValue);
						// The bonus total is added to the stage entry only when stageNum indexes
						// into stages.
						if (0 <= Data.player.stageNum && Data.player.stageNum < Data.player.stages.Count)
						{
							Data.player.stages[Data.player.stageNum].score += addScoreValue;
						}

						Data.fade.FadeStart(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), 0.5f);
					}
					break;

				case STEP.FADE_END:
					{
						Data.fade.FadeStart(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), 0.5f);
						AudioManager.Instance.StopBGM(0.5f);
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
					// フェードが終わったら待機状態にしてあげる
					if (!Data.fade.isFading)
					{
						nextStep = STEP.IDLE;
					}
				}
				break;

			case STEP.IDLE:
				{
					scoreUI.Scroll(Input.GetAxis("MouseWheel"));
					// The raw Vertical axis is -1, 0 or 1, so holding it moves the scrollbar by
					// 0.1 each frame.
					scoreUI.Scroll(Input.GetAxisRaw("Vertical") * 0.1f);
				}
				break;

			case STEP.FADE_END:
				{
					// シーン遷移

					// フェードが終わっていないのならこれ以降処理をしない
					if (Data.fade.isFading) { break; }

					// リザルトをリセット
					Data.player.StageReset();

					// Endless play continues while hit points remain. Level play goes to Ranking
					// when hit points are gone or stageNum has reached the level's stage count,
					// and to the next Puzzle otherwise.
					switch (Data.player.mode)
					{
					case PlayerData.MODE.ENDLESS:
						{
							if (Data.player.hp <= 0)
							{
								Application.LoadLevel("Title");
							}
							else
							{
								Application.LoadLevel("Endless");
							}
						}
						break;

					case PlayerData.MODE.LEVEL:
						{
							if (Data.player.hp <= 0 || Data.player.stageNum >= Data.levelStage.length)
							{
								Application.LoadLevel("Ranking");
							}
							else
							{
								Application.LoadLevel("Puzzle");
							}
						}
						break;
					}
				}
				break;
			}
			#endregion
		}


		public void SetBonus(Bonus bonus) { bonuses.Add(bonus); }

		/// <summary>
		/// ボーナスを集計した表示用リストを作成する
		/// またコレクションを更新する
		/// </summary>
		void SetScoreUI()
		{
			scoreUI.ClearNodes();

			// コレクション取得
			var current = Data.save.collections.ToDictionary(x => x.key, x => x.mode);

			// 取得可能モードを取得
			int mode = 0;
			switch (Data.levelStage.levelName)
			{
			case "Easy":	{ mode = 1; }	break;
			case "Normal":	{ mode = 2; }	break;
			case "Hard":	{ mode = 4; }	break;

			default:				{ }				break;
			}


			// 新しいコレクションを格納
			List<string> newKeys = new List<string>();

			// ボーナスを並び替えて、アタッチするプレハブをインスタンスしておく
			foreach (var bonus in bonuses)
			{
				if (!bonus.isMatchType || !bonus.isReached) { continue; }

				scoreUI.SetNode(bonus);
				newKeys.AddRange(bonus.reachedKeys);
			}


			// 辞書を更新する
			foreach (var key in newKeys)
			{
				// Null keys are dropped; a key listed twice does no harm, since OR-ing the same
				// bit again changes nothing.
				if (key == null) { continue; }

				if (current.ContainsKey(key))
				{
					current[key] |= mode;
				}
				else
				{
					current.Add(key, mode);
				}
			}


			// ファイルに書き出し
			var values = current.Select(x => new Collection.CollectionData(x.Key, x.Value)).ToList();
			Data.save.collections = values;
			Data.save.SaveCollectionFile();
		}
		public void OnNext()
		{
			AudioManager.Instance.PlaySE("choice");

			// Checking both step and nextStep keeps repeated presses from restarting the fade out;
			// the sound still plays every time.
			if(step != STEP.FADE_END && nextStep != STEP.FADE_END)
			{
				nextStep = STEP.FADE_END;
			}
		}

		/// <summary>
		/// Uses indexes 0, 1 and 2 into combos, unlike the bit values in SetScoreUI. An unknown
		/// level returns before touching isFirstClear. E.g. combos[2] of 0 and a combo of 15 stores
		/// 15 and sets isFirstClear; a later 20 stores 20 and clears it.
		/// </summary>
		public void SetCombos(short combo)
		{
			int mode = -1;
			switch (Data.levelStage.levelName)
			{
			case "Easy":	{ mode = 0; }	break;
			case "Normal":	{ mode = 1; }	break;
			case "Hard":	{ mode = 2; }	break;
			}
			if (mode == -1){ return; }

			Data.save.isFirstClear = false;
			if(combo > Data.save.combos[mode])
			{
				if(Data.save.combos[mode] <= 0){ Data.save.isFirstClear = true; }

				Data.save.combos[mode] = combo;
			}
		}
	}
}
