/*
 * Drives the Puzzle scene through Play sessions as a user would, with typed keys, waits and
 * strikes on blocks found through Round, then checks the printed output and the shared Data state.
 * The Easy test runs from Title through Puzzle and Result into the next stage, using a saved
 * collection file to skip the story. The other tests start a round from an Endless stage, write a
 * slide file into the copied Assets, or read the camera position from a look command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Collection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PuzzleTests
{
	[Fact]
	public void StrikingEveryLeaderOfEasyWinsTheRoundAndItsBonuses()
	{
		// A saved combo for Easy means its story was seen, so the level goes straight to Puzzle.
		new Play("Title");
		new CollectionFile().WriteTextFile(new List<CollectionData>(), new short[] { 1, 0, 0 });
		// keepSaves stops Play from deleting SaveData, so the collection file just written is read
		// on this start.
		Play play = new Play("Title", 1, keepSaves: true);
		string shown = play.Run("wait 0.5", "press LevelSelect", "wait 1", "key Z", "wait 2");
		Assert.Contains("scene Puzzle", shown);
		Assert.Equal(2, Round.Blocks(play, "リーダー").Count);

		// Z clicks the shown Start button, as it clicks Next on the result.
		shown = play.Run("key Z", "wait 12");
		Assert.Contains("攻撃する場所を選んで左クリック", shown);
		// The mix of turns and slides leaves every block on the grid, carrying its enemy.
		Puzzle.Block[] blocks = Object.FindObjectsOfType<Puzzle.Block>();
		// 26 distinct positions means no two blocks ended their moves on the same spot.
		Assert.Equal(26, blocks.Select(b => b.transform.position).Distinct().Count());
		foreach (Puzzle.Block b in blocks)
		{
			Vector3 p = b.transform.position;
			// Each coordinate must be a whole number, so no block was left part way through a turn
			// or slide.
			Assert.Equal(new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z)), p);
			Assert.Equal(p, b.enemy.transform.position);
		}
		Assert.Equal(2, blocks.Count(b => b.enemy.enemyType == Enemy.TYPE.LEADER));

		shown = "";
		foreach (Vector3 p in Round.Blocks(play, "リーダー")) shown += Round.Strike(play, p);
		Assert.Contains("リーダーを倒した / 敵のリーダーをすべて倒した", shown);
		Assert.True(Data.player.stages[0].isClear);

		shown = play.Run("key Z", "wait 1");
		Assert.Contains("scene Result", shown);
		Assert.Contains("Name: サイズ3をクリア", shown);
		Assert.True(Data.player.score > 0);
		short[] combos;
		// Winning Easy saves the key size3 with mode 1.
		Assert.Contains(new CollectionData("size3", 1), new CollectionFile().ReadTextFile(out combos));

		Assert.Contains("scene Puzzle", play.Run("key Z", "wait 1"));
		// stageNum 1 is the second stage, reached by pressing Next on the result.
		Assert.Equal(1, Data.player.stageNum);
	}

	[Fact]
	public void AnEnemyStrikeAtZeroHpEndsTheGameOnTheTitle()
	{
		Play play = Round.Start(new Endless.STAGE("AmountEasy", 3, 2, 99, 99, 1, 0, 0, 0, 0, 0, "mix3"));
		play.Run("press Start", "wait 10");
		List<Vector3> normals = Round.Blocks(play, "マト");
		string shown = "";
		for (int i = 0; i < 3; i++) shown += Round.Strike(play, normals[i]);

		Assert.Contains("そして世界は赤く染まった", shown);
		Assert.Contains("se GameOver", shown);
		Assert.Equal(0, Data.player.hp);
		play.Run("key Z", "wait 1");
		Assert.Equal("Title", Play.scene);
		Assert.Empty(Data.player.stages.Single().answers);
	}

	[Fact]
	public void ANegativeSlideLengthKeepsItsRowStillAndTheLaterRowsInPlace()
	{
		// Every step slides rows 0, 1 and 2 of an outer face by -1, 0 and 1: only row 2, an edge, moves.
		File.WriteAllLines(Path.Combine(Application.dataPath, "StageText", "slide3.txt"), Enumerable.Repeat("1, 1, -1, 0, 1", 5));
		Play play = Round.Start(new Endless.STAGE("AmountEasy", 3, 7, 1, 1, 2, 1, 1, 1, 1, 0, "slide3"));
		Puzzle.Block[] blocks = Object.FindObjectsOfType<Puzzle.Block>();
		Vector3[] before = blocks.Select(b => b.transform.position).ToArray();
		Round.ToAnswer(play);
		Vector3[] moved = blocks.Select(b => b.transform.position).Where((p, i) => p != before[i]).ToArray();
		Assert.NotEmpty(moved);
		// A point with two or more coordinates off the centre value 1 lies on an edge or corner of
		// the 3-cube, so every moved block stayed on the edge row.
		Assert.All(moved, p => Assert.True(new[] { p.x, p.y, p.z }.Count(c => c != 1) >= 2, p + " is off the edges"));
	}

	[Fact]
	public void AnArrowTurnsTheCameraAnEighthOfTheWayRoundTheCube()
	{
		Play play = new Play("CameraMove");
		double before = Azimuth(play.Run("look"));
		double after = Azimuth(play.Run("axis Horizontal 1", "wait 0.5", "look"));
		Assert.InRange(after - before, 44.5, 45.5);
	}

	/// <summary>The printed camera's angle round the cube's centre line, in degrees.</summary>
	private static double Azimuth(string look)
	{
		// The camera line's coordinates sit between its first pair of parentheses, separated by
		// commas.
		string[] xyz = look.Split('\n').Single(l => l.StartsWith("camera ")).Split('(', ')')[1].Split(',');
		// Atan2 of z and x, each less 1, gives the angle about the vertical line through x = 1, z
		// = 1, from -180 to 180. A camera at (4, y, 1) gives 0 and one at (1, y, 4) gives 90.
		return Math.Atan2(double.Parse(xyz[2]) - 1, double.Parse(xyz[0]) - 1) * 180 / Math.PI;
	}
}
