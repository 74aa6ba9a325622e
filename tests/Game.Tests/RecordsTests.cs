using System.Collections.Generic;
using System.IO;
using System.Linq;
using Collection;
using Ranking;
using UnityEngine;
using Xunit;
using TYPE = Enemy.TYPE;

/// <summary>
/// The saved records: the rankings after a cleared level, the collection of earned bonuses and
/// the tool that earns them all.
/// </summary>
public class RecordsTests
{
	private static string rankingPath { get { return Path.Combine(Application.dataPath, "SaveData", "Ranking.dat"); } }

	/// <summary>A table of ten rows per level, Easy's from the given values (hundredths for time), the rest blank.</summary>
	private static List<List<RankingData>> Table(params int[] easy)
	{
		List<List<RankingData>> table = Enumerable.Range(0, 3).Select(m => Enumerable.Repeat(new RankingData("---", -1), 10).ToList()).ToList();
		for (int i = 0; i < easy.Length; i++) table[0][i] = new RankingData("P" + (i + 1), easy[i]);
		return table;
	}

	[Fact]
	public void ClearedLevelEntersItsScoreAndTimeAndTheNamedRowsAreReadOnTheNextStart()
	{
		Play play = new Play("Title");
		PlayerData.StagePlayerData record = ResultTests.Level(play, "Easy", "StatusEasy", 1, ResultTests.n1, ResultTests.n1);
		ResultTests.Won(record, 1, 83.456f, new[] { TYPE.LEADER, TYPE.LEADER, TYPE.LEADER });
		Application.LoadLevel("Result");
		play.Run("wait 1");
		string score = Data.player.score.ToString();
		string shown = play.Run("press Next", "wait 2");

		Assert.Contains("scene Ranking", shown);
		Assert.Contains("text ScoreCanvas/MyScore: " + score, shown);
		Assert.Contains("text ScoreCanvas/MyTime: 83.46", shown);
		Assert.Contains("text Score1/Name: <color=yellow>New</color>", shown);
		Assert.Contains("text Time1/Value: 83.46", shown);

		play.Run("type", "key Return", "wait 0.1");
		Assert.False(File.Exists(rankingPath));
		shown = play.Run("type Aki", "wait 1");
		Assert.Contains("text Score1/Name: Aki", shown);
		Assert.Contains("text Time1/Name: Aki", shown);
		Assert.True(File.Exists(rankingPath));

		play = new Play("Title", 1, keepSaves: true);
		shown = play.Run("wait 0.5", "press Ranking", "wait 1");
		Assert.Contains("text Score1/Name: Aki", shown);
		Assert.Contains("text Score1/Value: " + score, shown);
		Assert.Contains("text Time1/Value: 83.46", shown);
		Assert.Contains("text Score2/Name: ---", shown);
		Assert.Empty(Object.FindObjectsOfType<UnityEngine.UI.InputField>());
	}

	[Fact]
	public void LowerTimesRankFirstAndATieWithTheLastScoreDoesNotPlace()
	{
		Play play = new Play("Title");
		new RankingFile(Path.Combine(Application.dataPath, "SaveData"), "Ranking").WriteTextFile(new Dictionary<string, List<List<RankingData>>>
		{
			{ "score", Table(10000, 9000, 8000, 7000, 6000, 5000, 4000, 3000, 2000, 1000) },
			{ "time", Table(5000, 7000) },
		});
		play.Run("wait 0.1");
		Data.player.GameReset("StatusEasy");
		Data.levelStage.SetStages("Easy", ResultTests.n1);
		Data.player.score = 1000;
		Data.player.timer = 60f;
		Application.LoadLevel("Ranking");
		string shown = play.Run("wait 1");

		Assert.Contains("text Score10/Name: P10", shown);
		Assert.Contains("text Score10/Value: 1000", shown);
		Assert.DoesNotContain(shown.Split('\n'), l => l.StartsWith("text Score") && l.Contains("New"));
		Assert.Contains("text Time1/Value: 50.00", shown);
		Assert.Contains("text Time2/Name: <color=yellow>New</color>", shown);
		Assert.Contains("text Time2/Value: 60.00", shown);
		Assert.Contains("text Time3/Value: 70.00", shown);
		Assert.Contains("text Time4/Value: ---", shown);
	}

	[Fact]
	public void CollectionShowsTheSavedEntriesEarnedAndTheRestUnknownWithTheirRate()
	{
		new Play("Title");
		new CollectionFile().WriteTextFile(new List<CollectionData> { new CollectionData("dontmove", 1), new CollectionData("easy", 1), new CollectionData("turn1", 7) }, new short[] { 4, 0, 0 });
		Play play = new Play("Title", 1, keepSaves: true);
		string shown = play.Run("wait 0.5", "press Collection", "wait 1");

		Assert.Contains("scene Collection", shown);
		Assert.Contains("text BonusUI/RateValue: 8 %", shown); // 3 of Easy's 39
		Assert.Contains("text BonusUI/ComboValue: 4", shown);
		Assert.Contains("text Node(Clone)/Name: 視点を動かさない", shown);
		Assert.Contains("text Node(Clone)/Name: <color=grey>敵の周りを1周する</color>", shown);

		shown = play.Run("press Node(Clone) 2");
		Assert.Contains("text Detail/Name: 視点を動かさない", shown);
		Assert.Contains("text Detail/Score: 500", shown);
		Assert.Contains("text Detail/Need: 最後以外のステージで、視点を一度も動かさずにクリアする", shown);
		shown = play.Run("press Node(Clone) 3");
		Assert.Contains("text Detail/Name: 敵の周りを1周する", shown);
		Assert.Contains("text Detail/Score: ???", shown);
		Assert.Contains("text Detail/Need: ???", shown);

		Assert.Contains("scene Title", play.Run("press Return", "wait 1"));
	}

	[Fact]
	public void WhatResultSavesIsReadBackOnTheNextStart()
	{
		Play play = new Play("Title");
		PlayerData.StagePlayerData record = ResultTests.Level(play, "Easy", "StatusEasy", 0, ResultTests.n1, ResultTests.n1);
		ResultTests.Won(record, 1, 50f, new[] { TYPE.LEADER, TYPE.LEADER, TYPE.LEADER });
		Application.LoadLevel("Result");
		play.Run("wait 1");
		// A save that fails to write tells its caller and leaves the saved file as it was.
		Assert.Throws<System.IndexOutOfRangeException>(() => new CollectionFile().WriteTextFile(new List<CollectionData>(), new short[1]));

		play = new Play("Title", 1, keepSaves: true);
		string shown = play.Run("wait 0.5", "press Collection", "wait 1");
		Assert.Contains("text BonusUI/RateValue: 41 %", shown); // the 16 keys saved, of Easy's 39
		Assert.Contains("text Node(Clone)/Name: サイズ3をクリア", shown);
		Assert.Contains("text Node(Clone)/Name: 1ターンでクリア", shown);
	}

	[Fact]
	public void MakePerfectCollectionEarnsEveryEntryOfEachLevelAndKeepsTheCombos()
	{
		new Play("Title");
		new CollectionFile().WriteTextFile(new List<CollectionData>(), new short[] { 2, 5, 0 });
		new Play("MakePerfectCollection", 1, keepSaves: true).Run("wait 0.1");

		Play play = new Play("Title", 1, keepSaves: true);
		play.Run("wait 0.5");
		string[][] levels = { new[] { "press Collection", "2" }, new[] { "axis Horizontal 1", "5" }, new[] { "axis Horizontal 1", "0" } };
		foreach (string[] level in levels)
		{
			string shown = play.Run(level[0], "wait 1", "look");
			Assert.Contains("text BonusUI/RateValue: 100 %", shown);
			Assert.Contains("text BonusUI/ComboValue: " + level[1], shown);
			Assert.DoesNotContain("grey", shown);
		}
		short[] combos;
		new CollectionFile().ReadTextFile(out combos);
		Assert.Equal(new short[] { 2, 5, 0 }, combos);
	}
}
