/*
 * Drives the game through Play, whose Run takes a script of waits, key, axis, press and click
 * commands and returns the trace printed meanwhile, such as 'scene Story', 'se page' or 'text
 * Right/Text: ...'. The tests check that trace along with the static Data the game shares. Saved
 * and HardsEnding set a known start: the saved best combos decide which levels count as cleared,
 * and so which chapters are seen and which pages open. Each chapter constant is the exact trace
 * line for its page, with its lines of text joined by ' / '.
 */
using System.Collections.Generic;
using Collection;
using UnityEngine;
using Xunit;

/// <summary>
/// The story shown before a level and the gallery of pages: which chapters are open, how the
/// pages turn and where each book leads.
/// </summary>
public class BookTests
{
	private const string chapter1 = "text Right/Text: ある日、村の広場に大きなキューブが現れた。 / その中には、いたずら好きのリーダーたちが隠れているという。 / ";
	private const string chapter2 = "text Right/Text: キューブの中には、リーダーのほかにもキューリーやマジナスが住んでいた。 / 彼らを見つけると、力を分けてもらえるらしい。 / ";
	private const string chapter3 = "text Right/Text: キューブはくるくる回り、すべるように形を変える。 / リーダーの場所を覚えておかなければ、すぐに見失ってしまう。 / ";

	/// <summary>Starts the program at Title with these best combos saved.</summary>
	private static Play Saved(params short[] combos)
	{
		// Started once before the file is written, then again with keepSaves, so the new start
		// reads the combos; EachClearedLevelMarksItsChapterSeen relies on that.
		new Play("Title");
		new CollectionFile().WriteTextFile(new List<CollectionData>(), combos);
		Play play = new Play("Title", 1, keepSaves: true);
		play.Run("wait 0.5");
		return play;
	}

	/// <summary>Loads the Story scene of Hard after all three levels were cleared.</summary>
	private static Play HardsEnding()
	{
		Play play = Saved(1, 1, 1);
		Data.levelStage.SetStages("Hard", ResultTests.n1);
		Application.LoadLevel("Story");
		return play;
	}

	[Fact]
	public void AFirstEasyOpensTheBookAtTheFirstChapterAndItsEndGoesOnToThePuzzle()
	{
		Play play = new Play("Title");
		play.Run("wait 0.5", "press LevelSelect", "wait 1");
		// With nothing saved, Z in the level select opens the first level, whose chapter is
		// unread, so the Story scene comes before the puzzle.
		string shown = play.Run("key Z", "wait 2");
		Assert.Contains("scene Story", shown);
		Assert.Contains("se page", shown);

		Assert.Contains(chapter1, play.Run("click 480 270"));
		Assert.True(Data.story.isDisplayed[0]);
		Assert.Equal("Story", Play.scene);

		shown = play.Run("axis Horizontal 1", "wait 1");
		Assert.Contains("scene Puzzle", shown);

		// The chapter is seen now, so the same level goes straight to the puzzle.
		play.Run("axis Horizontal 0", "key Escape", "wait 1", "press LevelSelect", "wait 1");
		shown = play.Run("key Z", "wait 2");
		Assert.DoesNotContain("scene Story", shown);
		Assert.Contains("scene Puzzle", shown);
	}

	[Fact]
	public void EachClearedLevelMarksItsChapterSeenAndThreeMarkAllFour()
	{
		// Combos 3, 2, 0 mean the first two levels were cleared, giving [true, true, false,
		// false]; clearing all three also marks the fourth chapter, the ending.
		Saved(3, 2, 0);
		Assert.Equal(new[] { true, true, false, false }, Data.story.isDisplayed);
		Saved(1, 1, 1);
		Assert.Equal(new[] { true, true, true, true }, Data.story.isDisplayed);
	}

	[Fact]
	public void TheNextLevelsStoryOpensOnTheLastChapterReadAndTurnsToItsOwn()
	{
		Play play = Saved(3, 2, 0);
		play.Run("press LevelSelect", "wait 1");
		// Level 3 opens on chapter 2, the last one read, and about six seconds later turns by
		// itself to chapter 3; left and right then move between the two, and right past chapter 3
		// starts the puzzle.
		string shown = play.Run("press Level3", "wait 0.6", "wait 0.2");
		Assert.Contains("scene Story", shown);
		Assert.Contains(chapter2, shown);

		Assert.Contains(chapter3, play.Run("wait 6"));
		Assert.Contains(chapter2, play.Run("axis Horizontal -1", "wait 1.2"));
		Assert.Contains(chapter3, play.Run("axis Horizontal 1", "wait 1.2"));
		Assert.Contains("scene Puzzle", play.Run("axis Horizontal 1", "wait 1"));
	}

	[Fact]
	public void AfterHardsFirstClearTheLastChapterClosesTheBookAndAKeyLeadsToTitle()
	{
		Play play = HardsEnding();
		string shown = play.Run("wait 2", "click 480 270");
		Assert.Contains("text Right/Text: すべてのリーダーを見つけ出し、村に平和が戻った。 / でも、キューブはまたどこかに現れるかもしれない。 / ", shown);

		// Turning past the last chapter keeps the Story scene, with Fin shown and the Right page
		// gone, until Z leads to Title.
		play.Run("axis Horizontal 1", "wait 6");
		Assert.Equal("Story", Play.scene);
		Assert.True(GameObject.Find("Fin").activeSelf);
		Assert.Null(GameObject.Find("Right"));
		Assert.Contains("scene Title", play.Run("key Z", "wait 1"));
	}

	[Fact]
	public void ABookSkippedWhileClosingLiesClosedAndTurningItEitherWayLeavesItClosed()
	{
		Play play = HardsEnding();
		play.Run("wait 2", "click 480 270", "wait 1");
		Story.Book book = GameObject.FindGameObjectWithTag("Menu").GetComponent<Story.Book>();
		int back = 2 * book.blankPage + Data.story.Length;
		book.InitBook(back - 1, book.blankPage, back - 1);

		// A started turn keeps moving until Skip; after that neither a forward nor a backward turn
		// starts it moving again.
		book.SetBook(1, true);
		play.Run("wait 0.5");
		Assert.True(book.isMoving);
		book.Skip();
		book.SetBook(1, true);
		Assert.False(book.isMoving);
		book.SetBook(-1);
		play.Run("wait 0.5");
		Assert.False(book.isMoving);
	}

	[Fact]
	public void GalleryPagesTurnWithTheArrowsAndTheIndexJumpsToAPage()
	{
		Play play = new Play("Title");
		play.Run("wait 0.5");
		string shown = play.Run("press Galley", "wait 1", "click 10 270");
		Assert.Contains("text Right/Text: <color=green>遊び方 キューブ </color> / キューブの表面のブロックには", shown);
		Assert.Contains("text PageTitle(Clone)/Text: はじまり", shown);
		Assert.Contains("text Chapter(Clone)/Name: 第1章", shown);

		shown = play.Run("key RightArrow", "wait 1.2");
		Assert.Contains("text Right/Text: <color=green>遊び方 攻撃 </color>", shown);
		Assert.Contains("se page", shown);

		// Pressing the tenth PageTitle clone jumps straight to chapter 1's page.
		shown = play.Run("press PageTitle(Clone) 10", "wait 3");
		Assert.Contains("text Right/Text: <color=green>第1章 はじまり </color> / ある日、", shown);

		// Figure hides the index and the first Return brings it back; only a second Return leaves
		// for Title.
		play.Run("press Figure");
		Assert.Null(GameObject.Find("Index"));
		play.Run("press Return");
		Assert.NotNull(GameObject.Find("Index"));
		Assert.Contains("scene Title", play.Run("press Return", "wait 1"));
	}

	[Fact]
	public void GalleryOpensTheChaptersOfTheOpenLevelsAndThePagesAfterThemByTheCollectionRate()
	{
		Play play = Saved(2, 0, 0);
		string shown = play.Run("press Galley", "wait 1", "click 10 270");
		Assert.Contains("text Canvas/RateValue: 0 %", shown);
		Assert.Contains("text PageTitle(Clone)/Text: キューリーとマジナス", shown);

		// At a 0 % rate entry 13 shows only a line break, and neither the arrow nor entry 14 turns
		// a page, since no 'se page' is printed.
		shown = play.Run("press PageTitle(Clone) 13", "wait 4");
		Assert.Contains("text Right/Text: \n", shown);
		Assert.DoesNotContain("se page", play.Run("key RightArrow", "wait 1", "press PageTitle(Clone) 14", "wait 1"));
	}

	[Fact]
	public void TheStoryTextIsGroupedIntoChaptersByTheirCounts()
	{
		new Play("Title");
		Assert.Equal(4, Data.story.Length);
		// GetStoryInfo(chapter, page) counts from zero, so (1, 0) is chapter 2's first page; page
		// 1 of chapter 1 has no title, and leaving out the page gives page 0.
		Assert.Equal("第2章/キューリーとマジナス", Data.story.GetStoryInfo(1, 0).title);
		Assert.Equal(Data.story.GetStoryInfo(3).text, Data.story.GetStoryInfo(3, 0).text);
		Assert.Equal(string.Empty, Data.story.GetStoryInfo(0, 1).title);
	}
}
