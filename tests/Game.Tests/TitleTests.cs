using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
	[Fact]
	public void KeyPressLeadsFromTheAnimationToTheTitleMenu()
	{
		Play play = new Play("TitleAnimation");
		string shown = play.Run("key Space", "wait 1");

		Assert.Equal("Title", Play.scene);
		int hour = DateTime.Now.Hour;
		Assert.Contains(5 < hour && hour < 11 ? "bgm TitleMorning" : "bgm TitleDinner", shown);

		play.Run("axis Horizontal 1");
		Assert.Equal("Endless", Selectable.selected.name);
		play.Run("axis Horizontal 1", "axis Horizontal 1");
		Assert.Equal("LevelSelect", Selectable.selected.name);
		play.Run("axis Horizontal -1");
		Assert.Equal("Ranking", Selectable.selected.name);
		play.Run("axis Horizontal 1", "axis Horizontal 1", "axis Vertical 1");
		Assert.Equal("Galley", Selectable.selected.name);

		shown = play.Run("key Z", "wait 1");
		Assert.Contains("scene Galley", shown);
		Assert.Contains("se choice", shown);

		Assert.Contains("scene Title", play.Run("key Escape", "wait 0.1"));
		play.Run("key Escape");
		Assert.True(play.session.quit);
	}

	[Fact]
	public void LeavingFullScreenRestoresTheLastWindowedSize()
	{
		Play play = new Play("Title");
		play.Run("screen 1280 720", "wait 0.1");
		Assert.Contains("screen 1280x720 full", play.Run("screen full", "wait 0.1"));
		Assert.Contains("screen 1280x720 window", play.Run("screen window", "wait 0.1"));
		play.Run("screen 960 540");
	}
}
