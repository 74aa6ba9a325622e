/*
 * Checks each item through the player's own route: Start builds the round, Use opens the item menu
 * and clicks a node, and Dismiss closes the message with Z. Round's helpers move the round on and
 * find, face and strike blocks. Results are read from the static Data.player and Data.puzzle and
 * from the trace; the player starts with 30 MP and 15 HP.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The item menu and each magic item, used in a round of a size-3 cube with two leaders. The
/// menu lists the items in the order they sit on the Data object, so node N is the Nth of them.
/// </summary>
public class ItemTests
{
	/// <summary>
	/// Node numbers are one-based, in menu order; Item subtracts one to index Data.player.items, so
	/// AnswerDown, node 1, is items[0].
	/// </summary>
	private const int AnswerDown = 1, AnswerPlus = 2, FreeHint = 3, LineHint = 4, Marking = 5, MixDown = 6,
		NoDamage = 7, RandomAttack = 8, SpeedDown = 9, TurnPlus = 10, XRay = 11;

	private static Play Start()
	{
		return Round.Start(new Endless.STAGE("AmountEasy", 3, 2, 1, 1, 2, 1, 1, 1, 1, 0, "mix3"));
	}

	private static Item Item(int node) { return Data.player.items[node - 1]; }

	/// <summary>Opens the menu and clicks node; returns what that printed.</summary>
	private static string Use(Play play, int node)
	{
		return play.Run("press Item", "wait 0.2", "press Node(Clone) " + node, "wait 0.1");
	}

	private static string Dismiss(Play play) { return play.Run("key Z", "wait 0.2"); }

	[Fact]
	public void TheMenuListsEveryItemAndUsesOnlyAnEnabledOneChargingItsCostOnce()
	{
		Play play = Start();
		string shown = play.Run("press Item", "wait 0.2");
		// Eleven names, one per node; a grey name marks an item that can't be used at that moment.
		Assert.Equal(11, shown.Split('\n').Count(l => l.StartsWith("text Node(Clone)/Name: ")));
		Assert.Contains("text Node(Clone)/Name: パップ (grey)", shown);
		Assert.Contains("text Node(Clone)/Need: " + Item(AnswerPlus).need, shown);

		// Outside the answer phase AnswerPlus does nothing: MP stays 30 and the strike count stays
		// 3.
		play.Run("press Node(Clone) " + AnswerPlus, "wait 0.1");
		Assert.Equal(30, Data.player.mp);
		Assert.Equal(3, Data.puzzle.answer);

		play.Run("press Node(Clone) " + MixDown, "wait 0.1");
		Assert.Equal(30 - Item(MixDown).need, Data.player.mp);
		// Three more steps skipped, as far as the six-line mix table allows (its length less 5).
		Assert.Equal(1, Data.player.time_mix);
		shown = Dismiss(play);
		Assert.Equal(30 - Item(MixDown).need, Data.player.mp);
		Assert.Contains("リーダー（赤）の場所を覚えてください", shown);
	}

	[Fact]
	public void TheArrowsMoveOverTheFourFourThreeGrid()
	{
		Play play = Start();
		play.Run("press Item", "wait 0.2");
		Text explanation = GameObject.Find("Explanation").GetComponent<Text>();
		// The grid has rows of four, four and three (nodes 1-4, 5-8, 9-11) and wraps: from node 1,
		// down goes to 5, then 9, then back to 1.
		foreach (int node in new[] { 5, 9, 1 })
		{
			play.Run("axis Vertical -1");
			Assert.Equal(Item(node).explanation, explanation.text);
		}
		// Left from 1 wraps to 4; up from 4 finds no fourth column in the last row, so it lands on
		// 8; right from 8 wraps to 5.
		play.Run("axis Horizontal -1");
		Assert.Equal(Item(4).explanation, explanation.text);
		play.Run("axis Vertical 1");
		Assert.Equal(Item(8).explanation, explanation.text);
		play.Run("axis Horizontal 1");
		Assert.Equal(Item(5).explanation, explanation.text);
		Puzzle.ItemMenu menu = Object.FindObjectsOfType<Puzzle.ItemMenu>().Single();
		Assert.True(menu.isMoving);
		play.Run("key X", "press ItemCancel", "wait 0.2");
		Assert.False(GameObject.Find("ScrollView") != null);
		Assert.False(menu.isMoving);
	}

	[Fact]
	public void AnswerPlusGivesOneMoreStrike()
	{
		Play play = Start();
		Round.ToAnswer(play);
		Assert.Contains("攻撃回数が増えた", Use(play, AnswerPlus));
		Assert.Equal(4, Data.puzzle.answer);
	}

	[Fact]
	public void AnswerDownTakesAStrikeForOneHpAndOneMp()
	{
		Play play = Start();
		Data.player.hp = 10;
		Use(play, AnswerDown);
		// From 3 strikes to 2, HP from 10 to 11, and MP 30 less the cost plus the one MP given
		// back.
		Assert.Equal(2, Data.puzzle.answer);
		Assert.Equal(11, Data.player.hp);
		Assert.Equal(30 - Item(AnswerDown).need + 1, Data.player.mp);
	}

	[Fact]
	public void SpeedDownSlowsTheMix()
	{
		Play play = Start();
		Use(play, SpeedDown);
		Assert.Equal(1, Data.player.speed_rank);
		Assert.Equal(1, Data.puzzle.rotSpeedRank);
	}

	[Fact]
	public void NoDamageStopsTheNextAttack()
	{
		Play play = Start();
		Round.ToAnswer(play);
		Use(play, NoDamage);
		Dismiss(play);
		string shown = "";
		// Strikes up to three target blocks; with the item used, the trace reports no damage and
		// HP stays at the starting 15.
		foreach (Vector3 p in Round.Blocks(play, "マト").Take(3)) shown += Round.Strike(play, p);
		Assert.Contains("ダメージを受けなかった", shown);
		Assert.Equal(15, Data.player.hp);
	}

	[Fact]
	public void TurnPlusRestoresMagicHp()
	{
		Play play = Start();
		Data.player.hp = 7;
		Use(play, TurnPlus);
		Assert.Contains("text HP/Value: 12", play.Run("key Z", "wait 1"));
		Assert.Equal(12, Data.player.hp);
	}

	[Fact]
	public void XRayShowsTheBlocksThroughAfterTwoClicksAndCancelLeavesItUnpaid()
	{
		Play play = Start();
		Round.ToAnswer(play);
		Use(play, XRay);
		// Two presses of Z confirm the use; 0.4 seconds later every block has the XRay material,
		// and a second after that none has.
		play.Run("key Z", "wait 0.1", "key Z", "wait 0.4");
		Assert.All(Object.FindObjectsOfType<Puzzle.Block>(), b => Assert.Equal("XRay", b.GetComponent<Renderer>().material.name));
		play.Run("wait 1");
		Assert.DoesNotContain(Object.FindObjectsOfType<Puzzle.Block>(), b => b.GetComponent<Renderer>().material.name == "XRay");
		int mp = Data.player.mp;
		Assert.Equal(30 - Item(XRay).need, mp);

		Use(play, XRay);
		play.Run("key Z", "wait 0.1", "key Z", "press ItemUseCancel", "wait 1");
		Assert.Equal(mp, Data.player.mp);
		Assert.False(Item(XRay).isUsing);
	}

	[Fact]
	public void FreeHintCountsTheLeadersOnEachLayerAfterEachStrike()
	{
		Play play = Start();
		Round.ToAnswer(play);
		Use(play, FreeHint);
		Text[] rows = Object.FindObjectsOfType<Text>().Where(t => t.text.Contains("段目")).ToArray();
		Assert.Equal(3, rows.Length);
		// One row per layer of the size-3 cube; the counts before '個' sum to the two leaders, and
		// the same Text objects show 1 after a leader is struck.
		Assert.Equal(2, rows.Sum(t => int.Parse(t.text.Split(' ').Last().TrimEnd('個'))));
		Dismiss(play);

		Round.Strike(play, Round.Blocks(play, "リーダー")[0]);
		Assert.Equal(1, rows.Sum(t => int.Parse(t.text.Split(' ').Last().TrimEnd('個'))));
	}

	[Fact]
	public void LineHintShowsTheLeadersOnTheChosenLineAndFollowsStrikes()
	{
		Play play = Start();
		Round.ToAnswer(play);
		Vector3 leader = Round.Blocks(play, "リーダー")[0];
		Round.Face(play, leader);
		Use(play, LineHint);
		string shown = play.Run("key C", string.Format("pick {0} {1} {2}", leader.x, leader.y, leader.z), "wait 0.3");
		Assert.Contains("LineHintText(Clone)/Text1: <color=red>", shown);
		Assert.Equal(30 - Item(LineHint).need, Data.player.mp);

		Text line = GameObject.Find("Text1").GetComponent<Text>();
		// Reads the count between the colour tags; after the strike it drops by one and turns
		// black at zero, so 2 becomes red 1 and 1 becomes black 0.
		int before = int.Parse(line.text.Split('>')[1].Split('<')[0]);
		Round.Strike(play, leader);
		Assert.Equal(string.Format("<color={0}>{1}</color>", before > 1 ? "red" : "black", before - 1), line.text);
	}

	[Fact]
	public void MarkingMarksABlockOnceAndACancelDoesNotFreeAMark()
	{
		Play play = Start();
		Vector3 p = Round.Blocks(play, "マト")[0];
		Round.Face(play, p);
		string pick = string.Format("pick {0} {1} {2}", p.x, p.y, p.z);
		Use(play, Marking);
		play.Run("key Z", "wait 0.1", pick, "wait 0.1");
		Assert.Equal(1, ((Marking)Item(Marking)).marks);
		Assert.Equal(string.Format("block {0} {1} {2} Show マト mark", p.x, p.y, p.z), Marked(play));

		Use(play, Marking);
		play.Run("key Z", "wait 0.1", pick, "wait 0.1");
		// Marking the same block again keeps the count at 1, and cancelling afterwards frees
		// nothing, leaving a single Mark object.
		Assert.Equal(1, ((Marking)Item(Marking)).marks);
		play.Run("press ItemUseCancel", "wait 0.2");
		Assert.Equal(1, ((Marking)Item(Marking)).marks);
		Assert.Single(GameObject.FindGameObjectsWithTag("Mark"));

		// The mark rides its block through the mix.
		Round.ToAnswer(play);
		Assert.EndsWith(" マト mark", Marked(play));
	}

	private static string Marked(Play play)
	{
		// Takes the one line of the cube dump that ends in ' mark'; Single fails if there are none
		// or several.
		return play.Run("cube").Split('\n').Single(l => l.EndsWith(" mark"));
	}

	[Fact]
	public void RandomAttackStrikesStandingBlocksForOneHpOnceAGame()
	{
		// No healing enemies, so what the strikes take away is only the item's HP.
		Play play = Round.Start(new Endless.STAGE("AmountEasy", 3, 2, 1, 1, 2, 0, 0, 0, 0, 0, "mix3"));
		Round.ToAnswer(play);
		int standing = Object.FindObjectsOfType<Puzzle.Block>().Count(b => b.enemy.enemyType != Enemy.TYPE.NONE);
		string shown = Use(play, RandomAttack);
		// The struck blocks are the drop in blocks whose enemyType is not NONE; the trace must
		// name as many defeats, and HP falls from 15 to 14.
		int struck = standing - Object.FindObjectsOfType<Puzzle.Block>().Count(b => b.enemy.enemyType != Enemy.TYPE.NONE);
		Assert.InRange(struck, 2, 4);
		Assert.Equal(struck, shown.Split("を倒した").Length - 1);
		Assert.Equal(14, Data.player.hp);
		Dismiss(play);

		// Once used, the item's name is grey, since it works once a game.
		Assert.Contains("text Node(Clone)/Name: トーテキ (grey)", play.Run("press Item", "wait 0.2"));
	}
}
