/*
 * Drives the game from typed text. The constructor fixes the culture and the random seed,
 * registers the scenes, starts the first one and runs one frame. Each Run parses one command,
 * feeds the Input stub or a UI object, runs one or more Engine frames and then calls Report.
 * Report prints only what differs since the last report: a new scene, any Text whose words or grey
 * state changed, a change of screen size, and the sounds the AudioSource stub logged. A command
 * that cannot be parsed prints a "?" line and no report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Runs the game as a user does: the typed commands press keys, move axes, click and wait, each
/// running frames, and what changed on screen is printed after each.
/// </summary>
public class Session
{
	private readonly TextWriter output;
	/// <summary>
	/// Holds the last string printed for each Text, grey mark included. It is cleared when the
	/// scene name changes, so every non-empty Text of a new scene is printed.
	/// </summary>
	private Dictionary<Text, string> shown = new Dictionary<Text, string>();
	private string scene = null;
	/// <summary>
	/// Stays null until the first Report, so that first call never prints a screen line.
	/// </summary>
	private string window = null;

	public bool quit { get { return Engine.quit; } }

	public Session(TextWriter output, string firstScene, int seed)
	{
		this.output = output;
		// The invariant culture keeps the numbers that the game and this class format or parse the
		// same on every machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Debug.output = output;
		// A fixed seed makes UnityEngine.Random give the same sequence on each run with that seed.
		Random.InitState(seed);
		Scenes.Register();
		Engine.Start(firstScene, Scenes.CreateData);
		// As in the player, the first frame runs before the user can act.
		Engine.Frame();
		Report();
	}

	/// <summary>Runs one typed command and prints what changed.</summary>
	public void Run(string line)
	{
		// Runs of spaces give no empty words, and a blank line does nothing and prints nothing.
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		try
		{
			Command(words[0], words.Skip(1).ToArray());
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			output.WriteLine("? " + line.Trim() + ": " + e.Message);
			return;
		}
		Report();
	}

	private void Command(string name, string[] args)
	{
		switch (name)
		{
			case "key":
				// The word must name a KeyCode member, as in "key Return". Otherwise Enum.Parse
				// throws ArgumentException, which Run reports.
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0]));
				Engine.Frame();
				break;
			case "axis":
				Input.SetAxis(args[0], Number(args[1]));
				Engine.Frame();
				break;
			case "click":
				Input.Click(new Vector3(Number(args[0]), Number(args[1]), 0f));
				Engine.Frame();
				break;
			case "pick":
				// pick takes a world point, such as a block's centre, and clicks where the main
				// camera shows it. The stub divides by depth, so the point has to lie in front of
				// the camera.
				Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(Number(args[0]), Number(args[1]), Number(args[2])));
				Input.Click(new Vector3(p.x, p.y, 0f));
				Engine.Frame();
				break;
			case "press":
				// An optional second word picks the Nth match, counting from 1.
				Press(args[0], args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 1);
				Engine.Frame();
				break;
			case "type":
				InputField field = Object.FindObjectsOfType<InputField>().FirstOrDefault();
				if (field == null) throw new ArgumentException("no input field is shown");
				field.Type(string.Join(" ", args));
				Engine.Frame();
				break;
			case "wait":
				// This turns seconds into frames. The 1e-3 stops a float error from adding a
				// frame, and at least one frame always runs. If deltaTime were 1/60, "wait 0.1"
				// would give ceil(6 - 0.001) = 6 frames, where a quotient of 6.0000004 without the
				// 1e-3 would give 7.
				int frames = Math.Max(1, (int)Math.Ceiling(Number(args[0]) / Time.deltaTime - 1e-3));
				for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame();
				break;
			case "screen":
				// "screen full" and "screen window" only switch fullscreen. Two numbers set the
				// size and keep the current fullscreen state.
				if (args[0] == "full" || args[0] == "window") Screen.fullScreen = args[0] == "full";
				else Screen.SetResolution(int.Parse(args[0], CultureInfo.InvariantCulture), int.Parse(args[1], CultureInfo.InvariantCulture), Screen.fullScreen);
				Engine.Frame();
				break;
			// look, cube and quit run no frame. Run still calls Report afterwards, which is how
			// quit prints "quit".
			case "look":
				Look();
				break;
			case "cube":
				Scenes.PrintCube(output);
				break;
			case "quit":
				Engine.quit = true;
				break;
			default:
				throw new ArgumentException("commands: key, axis, click, pick, press, type, screen, wait, look, cube, quit");
		}
	}

	private static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Clicks the Nth active Button, Toggle, InputField or EventTrigger of that name; the pointer
	/// enters it first. As the event system does, an exception in a handler is logged.
	/// </summary>
	private void Press(string name, int n)
	{
		// Only objects with a Selectable or an EventTrigger and exactly this name count as
		// matches. n = 2 skips the first match, and n below 1 acts as 1 because Skip with zero or
		// less skips nothing.
		GameObject go = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
			.Where(g => g.name == name && (g.GetComponent<Selectable>() != null || g.GetComponent<EventTrigger>() != null))
			.Skip(n - 1).FirstOrDefault();
		if (go == null) throw new ArgumentException("nothing to press is called " + name);
		// The order is pointer enter, then the Selectable click, then the EventTrigger click. An
		// exception in any of them is logged and ends the press, but the frame after it still
		// runs.
		try
		{
			if (go.GetComponent<EventTrigger>() != null) go.GetComponent<EventTrigger>().Fire(EventTriggerType.PointerEnter);
			if (go.GetComponent<Selectable>() != null) go.GetComponent<Selectable>().OnPointerClick();
			if (go.GetComponent<EventTrigger>() != null) go.GetComponent<EventTrigger>().Fire(EventTriggerType.PointerClick);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	private void Look()
	{
		output.WriteLine("scene " + Application.loadedLevelName);
		// The selected object is printed only while it is active in the hierarchy.
		if (Selectable.selected != null && Selectable.selected.activeInHierarchy) output.WriteLine("selected " + Selectable.selected.name);
		if (Camera.main != null) output.WriteLine("camera " + Camera.main.transform.position + " facing " + Camera.main.transform.forward);
		foreach (Text text in Object.FindObjectsOfType<Text>())
		{
			if (text.text != string.Empty) Print(text);
		}
	}

	private void Print(Text text)
	{
		Transform parent = text.transform.parent;
		// The parent's name tells apart texts that share a name, as in "Button/Text".
		string name = parent == null ? text.name : parent.name + "/" + text.name;
		// Line breaks become " / " so that each text takes one output line. Only a colour of
		// exactly Color.gray is marked.
		output.WriteLine("text " + name + ": " + text.text.Replace("\n", " / ") + (text.color == Color.gray ? " (grey)" : ""));
	}

	/// <summary>Prints a scene load, each active Text whose words changed, a change of the screen, and the sounds started.</summary>
	private void Report()
	{
		// Only a change of scene name prints a line. A reload of the same scene prints no scene
		// line, but its new Text objects are new keys in shown and are printed anyway if not
		// empty.
		if (Application.loadedLevelName != scene)
		{
			scene = Application.loadedLevelName;
			output.WriteLine("scene " + scene);
			shown.Clear();
		}
		foreach (Text text in Object.FindObjectsOfType<Text>())
		{
			string before;
			string now = text.text + (text.color == Color.gray ? " (grey)" : "");
			// A Text seen before is printed when its words or grey state differ. One never seen is
			// printed only if it has words. An empty unseen Text is not stored, so it prints as
			// soon as it gets words.
			if (shown.TryGetValue(text, out before) ? before == now : text.text == string.Empty) continue;
			shown[text] = now;
			Print(text);
		}
		string size = Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full" : " window");
		if (window != null && window != size) output.WriteLine("screen " + size);
		window = size;
		foreach (string sound in AudioSource.started)
		{
			// This strips the prefixes the AudioSource stub writes, so "BGM name" becomes "bgm
			// name" and "SE name" becomes "se name".
			output.WriteLine(sound.StartsWith("BGM") ? "bgm " + sound.Substring(4) : "se " + sound.Substring(3));
		}
		// Clearing the list makes each sound print only once.
		AudioSource.started.Clear();
		if (Engine.quit) output.WriteLine("quit");
	}
}
