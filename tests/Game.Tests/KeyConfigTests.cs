using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The key settings: a rebound action is saved, read back on the next start and used by the other scenes.</summary>
public class KeyConfigTests
{
	private static string keyPath { get { return Path.Combine(Application.dataPath, "SaveData", "Key.txt"); } }

	[Fact]
	public void MixReboundToSpaceIsSavedReadBackAndStartsTheTitleMenu()
	{
		Play play = new Play("Title");
		string shown = play.Run("wait 0.5", "press KeyConfig", "wait 1");
		Assert.Contains("scene KeyConfig", shown);
		Assert.Contains("text Node(Clone)/KEYName: 決定・スタート", shown);
		Assert.DoesNotContain("KeyName: None", shown);

		// The first press of MIX's row listens, the key pressed is only pending, the second press saves it.
		shown = play.Run("press Change 1", "key Space");
		Assert.Contains("text Node(Clone)/KeyName: <color=red>Space</color>", shown);
		Assert.False(File.Exists(keyPath));
		shown = play.Run("press Change 1");
		Assert.Contains("text Node(Clone)/KeyName: Space", shown);
		Assert.Contains("MIX\tSpace", File.ReadAllText(keyPath));
		Assert.Contains("scene Title", play.Run("press Return", "wait 1"));

		play = new Play("Title", 1, keepSaves: true);
		play.Run("wait 0.5", "key Z", "wait 0.5");
		Assert.Equal("Title", Play.scene);
		shown = play.Run("key Space", "wait 1");
		Assert.Contains("scene LevelSelect", shown);
	}

	[Fact]
	public void WhileARowListensTheOtherRowsReturnAndResetAreRefused()
	{
		Play play = new Play("KeyConfig");
		play.Run("wait 0.5", "press Change 1");

		// Escape is RESET, but while listening it is only taken as the pending key.
		string shown = play.Run("press Change 2", "press Return", "key Escape", "wait 0.5");
		Assert.Equal("KeyConfig", Play.scene);
		Assert.DoesNotContain("se cancel", shown);
		Assert.DoesNotContain("text Node(Clone)/KeyName: <color=red>C</color>", shown);
		Assert.Contains("text Node(Clone)/KeyName: <color=red>Escape</color>", shown);

		play.Run("key Z", "press Change 1");
		Assert.Contains("scene Title", play.Run("key Escape", "wait 0.1"));
	}

	[Fact]
	public void SavedKeysAreReadBackSkippingCommentsAndUnknownNamesAndMissingActionsKeepTheirDefaults()
	{
		new Play("Title");
		File.WriteAllText(keyPath, "# keys\r\n#MIX\tM\r\nMIX\tSpace\r\nJUMP\tJ\nMAGIC\tNoSuchKey\nRESET   F1\n");
		new Play("Title", 1, keepSaves: true);
		Assert.Equal(KeyCode.Space, Data.key[KeyData.KEY.MIX]);
		Assert.Equal(KeyCode.C, Data.key[KeyData.KEY.MAGIC]);
		Assert.Equal(KeyCode.X, Data.key[KeyData.KEY.MAGIC_CANSEL]);
		Assert.Equal(KeyCode.F1, Data.key[KeyData.KEY.RESET]);
	}
}
