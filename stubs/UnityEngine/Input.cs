// Stand-in for the Unity engine's Input, Time, Application, Screen and Debug. The host presses
// keys, moves axes and clicks the mouse for one frame, and the clock moves a fixed step a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static Dictionary<string, float> axes = new Dictionary<string, float>();
		private static bool mouse = false;

		public static Vector3 mousePosition { get; set; }

		/// <summary>Presses a key for the next frame.</summary>
		public static void PressKey(KeyCode key) { keys.Add(key); }

		/// <summary>Moves an axis for the next frame.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		/// <summary>Presses mouse button 0 at a screen point for the next frame.</summary>
		public static void Click(Vector3 position)
		{
			mousePosition = position;
			mouse = true;
		}

		internal static void EndFrame()
		{
			keys.Clear();
			axes.Clear();
			mouse = false;
		}

		// Mouse button 0 is also the key Mouse0, as in Unity.
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) || key == KeyCode.Mouse0 && mouse; }
		public static bool anyKeyDown { get { return keys.Count > 0 || mouse; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouse; }

		// Horizontal and Vertical also follow the arrow keys and WASD, as in Unity's input settings.
		public static float GetAxisRaw(string axisName)
		{
			float value;
			if (axes.TryGetValue(axisName, out value)) return value;
			if (axisName == "Horizontal") return Pair(KeyCode.RightArrow, KeyCode.LeftArrow) + Pair(KeyCode.D, KeyCode.A);
			if (axisName == "Vertical") return Pair(KeyCode.UpArrow, KeyCode.DownArrow) + Pair(KeyCode.W, KeyCode.S);
			return 0f;
		}

		private static float Pair(KeyCode positive, KeyCode negative)
		{
			return (keys.Contains(positive) ? 1f : 0f) - (keys.Contains(negative) ? 1f : 0f);
		}

		public static float GetAxis(string axisName) { return Mathf.Clamp(GetAxisRaw(axisName), -1f, 1f); }

		public static bool GetButtonDown(string buttonName) { return GetAxisRaw(buttonName) != 0f; }
	}

	public static class Time
	{
		public static float deltaTime { get { return 1f / 30f; } }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			realtimeSinceStartup += deltaTime;
		}
	}

	public static class Application
	{
		private static string path = null;

		/// <summary>The game's Assets folder: the nearest one above the working folder, unless set.</summary>
		public static string dataPath
		{
			get
			{
				if (path == null)
				{
					for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null && path == null; d = d.Parent)
					{
						if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) path = Path.Combine(d.FullName, "Assets");
					}
				}
				return path;
			}
			set { path = value; }
		}

		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }

		/// <summary>Loads the scene at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }

		public static void Quit() { Engine.quit = true; }
	}

	public static class Screen
	{
		/// <summary>The display's size, which the window takes when it goes full screen.</summary>
		private const int displayWidth = 1920, displayHeight = 1080;
		private static bool full;

		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 540;

		public static bool fullScreen
		{
			get { return full; }
			set
			{
				if (value && !full) SetResolution(displayWidth, displayHeight, true);
				full = value;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			full = fullscreen;
		}
	}

	public static class Debug
	{
		/// <summary>Where logs go; the host points it at its own output.</summary>
		public static TextWriter output = Console.Out;

		public static void Log(object message) { output.WriteLine("log: " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogError(object message) { output.WriteLine("error: " + message); }
		public static void LogException(Exception e) { output.WriteLine("error: " + e); }
		public static void Break() { }
	}
}
