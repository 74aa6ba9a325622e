using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the persistent Data object and the first scene, then reads one command a
/// line and prints what changed on screen.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "TitleAnimation";
		int seed = Environment.TickCount;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed" && i + 1 < args.Length)
			{
				seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
			}
			else
			{
				scene = args[i];
			}
		}

		Session session = new Session(Console.Out, scene, seed);
		string line;
		while (!session.quit && (line = Console.ReadLine()) != null)
		{
			session.Run(line);
		}
		return 0;
	}
}
