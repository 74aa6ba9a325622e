using System.Collections.Generic;
using System.Linq;
using Collection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using TYPE = Enemy.TYPE;

/// <summary>
/// The result of a won round. Each test starts at Title, begins a game as LevelSelect or Endless
/// does, leaves the stage record as a Puzzle round does and loads Result.
/// </summary>
public class ResultTests
{
	// Stage N1 of stage.txt at its lower values: size 3 less 1 block, 3 leaders, 1+1 HP, 1+1 MP.
	internal static readonly Endless.STAGE n1 = new Endless.STAGE("AmountNormal", 3, 3, 1, 2, 3, 1, 1, 1, 1, 1, "mix3");

	/// <summary>A game of level (as LevelSelect starts it) at stage index, with that stage's data set as Puzzle sets it.</summary>
	internal static PlayerData.StagePlayerData Level(Play play, string level, string statusID, int index, params Endless.STAGE[] stages)
	{
		play.Run("wait 0.1");
		Data.player.GameReset(statusID);
		Data.levelStage.SetStages(level, stages);
		Data.levelStage.SetStageData(Data.player.stageNum);
		for (int i = 0; i < index; i++)
		{
			Data.player.StageReset();
			Data.levelStage.SetStageData(Data.player.stageNum);
		}
		return Data.player.stages[Data.player.stageNum];
	}

	/// <summary>A won round: one resting camera view, each turn's blocks struck, cleared on turn turns.</summary>
	internal static void Won(PlayerData.StagePlayerData record, int turns, float seconds, params TYPE[][] struck)
	{
		record.cameraPositions.Add(new Vector3(10f, 60f, 0f));
		foreach (TYPE[] turn in struck)
		{
			foreach (TYPE type in turn)
			{
				record.answer.Add(type);
				record.breakBlocks[type] = (record.breakBlocks.ContainsKey(type) ? record.breakBlocks[type] : 0) + 1;
			}
			record.AddAnswers();
		}
		record.isClear = true;
		record.clearTurn = turns - 1;
		record.clearTime = seconds;
		Data.player.timer += seconds;
	}

	/// <summary>Presses Next and returns the first scene the game then loads, or the engine's word that it is missing.</summary>
	private static string Next(Play play)
	{
		return play.Run("press Next", "wait 1").Split('\n').First(l => l.StartsWith("scene ") || l.Contains("couldn't be loaded"));
	}

	private static Dictionary<string, int> Saved(out short[] combos)
	{
		return new CollectionFile().ReadTextFile(out combos).ToDictionary(x => x.key, x => x.mode);
	}

	[Fact]
	public void FirstStageListsItsBonusesBestFirstSavesTheirKeysAndGoesOnToTheNextStage()
	{
		Play play = new Play("Title");
		PlayerData.StagePlayerData record = Level(play, "Normal", "StatusNormal", 0, n1, n1, n1);
		Won(record, 1, 50f, new[] { TYPE.LEADER, TYPE.LEADER, TYPE.LEADER });
		Data.save.collections.Add(new CollectionData("size3", 1));
		Application.LoadLevel("Result");
		string shown = play.Run("wait 1");

		Assert.Contains("text ScoreUI/ScorePre: 0", shown);
		Assert.Contains("text ScoreUI/ScoreCur: 63030", shown);
		Assert.Contains("text ScoreUI/ScoreSum: 63030", shown);
		Assert.Equal(63030, Data.player.score);
		Transform content = GameObject.Find("Content").transform;
		Assert.Equal(new[] { "1ターンでクリア 20000", "魔法を使わない 15000", "サイズ3をクリア 8000", "ミスしない 6000", "リーダーねらいぅち 6000",
				"弱体化なし 4500", "1分以内にクリア 2500", "視点を動かさない 1000", "平均命中数3.00 30" },
			content.Cast<Transform>().Select(n => n.Find("Name").GetComponent<Text>().text + " " + n.Find("Score").GetComponent<Text>().text));

		short[] combos;
		Assert.Equal(new[] { "ave 2", "dontmove 2", "lonly 2", "magic0 2", "magic1 2", "magic2 2", "magic3 2", "magic4 2", "magic5 2", "nomiss 2", "notuse 2", "size3 3", "time180 2", "time300 2", "time60 2", "turn1 2" },
			Saved(out combos).Select(x => x.Key + " " + x.Value).OrderBy(x => x, System.StringComparer.Ordinal));

		Assert.Equal("scene Puzzle", Next(play));
	}

	[Fact]
	public void LastStageKeepsTheLevelsBestComboAndGoesToRanking()
	{
		Play play = new Play("Title");
		PlayerData.StagePlayerData record = Level(play, "Hard", "StatusHard", 1, n1, n1);
		Won(record, 2, 100f, new[] { TYPE.LEADER, TYPE.HP }, new[] { TYPE.MP, TYPE.LEADER, TYPE.LEADER, TYPE.NORMAL });
		Application.LoadLevel("Result");
		string shown = play.Run("wait 1");

		Assert.Contains("Name: 難易度Hardをクリア", shown);
		Assert.Contains("Name: 最大コンボ数5", shown);
		short[] combos;
		Assert.Equal(4, Saved(out combos)["hard"]);
		Assert.Equal(new short[] { 0, 0, 5 }, combos);
		Assert.Equal("scene Ranking", Next(play));
	}

	[Fact]
	public void EndlessListsOnlyBonusesOfEitherModeAndGoesBackToEndless()
	{
		Play play = new Play("Title");
		play.Run("wait 0.1");
		Data.player.GameReset();
		Data.player.mode = PlayerData.MODE.ENDLESS;
		Data.stage.mixID = "mix3"; // as an Endless card of size 3 sets it
		Won(Data.player.stages[Data.player.stageNum], 1, 50f, new[] { TYPE.LEADER, TYPE.LEADER });
		Application.LoadLevel("Result");
		string shown = play.Run("wait 1");

		Assert.Contains("Name: 1分以内にクリア", shown);
		Assert.DoesNotContain("視点を動かさない", shown);
		Assert.Equal("scene Endless", Next(play));
	}

	[Fact]
	public void AllTargetsMeansEveryBlockTheCubeLeftNormal()
	{
		Play play = new Play("Title");
		PlayerData.StagePlayerData record = Level(play, "Normal", "StatusNormal", 0, n1);
		// 25 blocks: 3 leaders, 2 HP, 2 MP, so 18 targets.
		Won(record, 2, 100f, Enumerable.Repeat(TYPE.NORMAL, 18).ToArray(), new[] { TYPE.LEADER, TYPE.LEADER, TYPE.LEADER });
		Application.LoadLevel("Result");
		string shown = play.Run("wait 1");

		Assert.Contains("Name: マトをすべて倒す", shown);
	}
}
