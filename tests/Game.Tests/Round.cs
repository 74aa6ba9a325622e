using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Plays a puzzle round as a user does: reads the cube, turns the camera and picks blocks.</summary>
public static class Round
{
	/// <summary>Starts a round of one stage, as the level select sets it up.</summary>
	public static Play Start(Endless.STAGE stage, int seed = 1)
	{
		Play play = new Play("Title", seed);
		play.Run("wait 0.1");
		Data.player.GameReset("StatusEasy");
		Data.player.mode = PlayerData.MODE.LEVEL;
		Data.levelStage.SetStages("Easy", stage);
		Application.LoadLevel("Puzzle");
		play.Run("wait 2");
		return play;
	}

	public static List<Vector3> Blocks(Play play, string enemy)
	{
		return play.Run("cube").Split('\n').Select(l => l.Split(' ')).Where(w => w.Length >= 6 && w[5].Trim() == enemy)
			.Select(w => new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]))).ToList();
	}

	/// <summary>Turns the camera with the arrow keys until the block at p is the one under the mouse there.</summary>
	public static void Face(Play play, Vector3 p)
	{
		for (int i = 0; i < 24; i++)
		{
			Vector3 s = Camera.main.WorldToScreenPoint(p);
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(s), out hit, Mathf.Infinity, LayerMask.GetMask("Block")) && hit.transform.position == p) return;
			play.Run(i % 8 == 7 ? "key UpArrow" : "key RightArrow", "wait 0.5");
		}
		Assert.Fail("block at " + p + " is never in view");
	}

	public static string Strike(Play play, Vector3 p)
	{
		Face(play, p);
		return play.Run(string.Format("pick {0} {1} {2}", p.x, p.y, p.z), "wait 0.1", "key Z", "wait 0.1");
	}

	/// <summary>Starts the mix and waits until the cube asks for a strike.</summary>
	public static string ToAnswer(Play play)
	{
		return play.Run("press Start", "wait 12");
	}
}
