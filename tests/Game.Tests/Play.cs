using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the program as a user does, from a scene with typed commands, on a copy of the game's
/// Assets so that saved files start empty.
/// </summary>
public class Play
{
	public readonly StringWriter output = new StringWriter();
	public readonly Session session;

	private static readonly string assets = CopyAssets();

	/// <summary>Starts the program at scene; what the game saved before is gone unless keepSaves.</summary>
	public Play(string scene, int seed = 1, bool keepSaves = false)
	{
		Application.dataPath = assets;
		if (!keepSaves && Directory.Exists(Path.Combine(assets, "SaveData"))) Directory.Delete(Path.Combine(assets, "SaveData"), true);
		Directory.CreateDirectory(Path.Combine(assets, "SaveData"));
		session = new Session(output, scene, seed);
	}

	private static string CopyAssets()
	{
		string to = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Copy(Path.Combine(Repo(), "Assets"), to);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(to, true);
		return to;
	}

	/// <summary>Runs each command and returns what they printed.</summary>
	public string Run(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands) session.Run(command);
		return output.ToString().Substring(start);
	}

	public static string scene { get { return Application.loadedLevelName; } }

	private static string Repo()
	{
		DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(d.FullName, "Assets"))) d = d.Parent;
		return d.FullName;
	}

	private static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
		foreach (string dir in Directory.GetDirectories(from))
		{
			if (Path.GetFileName(dir) != "SaveData") Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
		}
	}
}
