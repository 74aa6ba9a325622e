/*
 * Builds each scene of the game in code and registers the builders with Engine under the names the
 * game loads scenes by, so Engine can run a builder again whenever that scene is loaded.
 * CreateData builds the Data object that the game's scripts find by its tag. Engine.Start runs
 * CreateData and the first scene inside one Engine.Build, so every object exists before any of
 * them wakes. Component fields are filled through Build.Set, which is given a field name and a
 * value. PrintCube reads the live Puzzle blocks for the host's cube command.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code with the objects their scripts look up, under the names the game
/// loads them by.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Must run before Engine.Start. A name that was never registered only logs an error when it is
	/// loaded, and registering a name again replaces its earlier builder. Application.loadedLevel
	/// is taken from the name's position among the registered names.
	/// </summary>
	public static void Register()
	{
		Engine.Register("TitleAnimation", TitleAnimation);
		Engine.Register("Title", Title);
		Engine.Register("Puzzle", Puzzle);
		Engine.Register("CameraMove", CameraMove);
		Engine.Register("LevelSelect", LevelSelect);
		Engine.Register("Endless", Endless);
		Engine.Register("Result", Result);
		Engine.Register("Ranking", Ranking);
		Engine.Register("Collection", Collection);
		Engine.Register("MakePerfectCollection", MakePerfectCollection);
		Engine.Register("KeyConfig", KeyConfig);
		Engine.Register("Story", Story);
		Engine.Register("Galley", Galley);
	}

	/// <summary>The persistent object tagged Data, with every table and the magic items.</summary>
	public static void CreateData()
	{
		// Engine.Start calls this inside Engine.Build, and Engine.Added wakes nothing while
		// building, so none of these components wakes until the first scene is built as well.
		GameObject data = Build.Make("Data", null,
			typeof(Data), typeof(PlayerData), typeof(Fade), typeof(Puzzle.PuzzleData), typeof(StageData),
			typeof(ReadAmount), typeof(LevelStageData), typeof(ReadMagicCost), typeof(KeyData), typeof(SaveData),
			typeof(PreScene), typeof(StoryData), typeof(SetResolution),
			typeof(AnswerDown), typeof(AnswerPlus), typeof(FreeHint), typeof(LineHint), typeof(Marking), typeof(MixDown),
			typeof(NoDamage), typeof(RandomAttack), typeof(SpeedDown), typeof(TurnPlus), typeof(XRay));
		// The tag is set while still building, so it is in place before any component of the scene
		// wakes.
		data.tag = "Data";
		// PlayerData, ReadAmount and ReadMagicCost each get readText set to true together with
		// their text, while SaveData gets only its explanation text.
		Build.Set(data.GetComponent<PlayerData>(), "readText", true);
		Build.Set(data.GetComponent<PlayerData>(), "text", Build.Text("StageText/status.txt"));
		Build.Set(data.GetComponent<ReadAmount>(), "readText", true);
		Build.Set(data.GetComponent<ReadAmount>(), "text", Build.Text("StageText/enemy.txt"));
		Build.Set(data.GetComponent<ReadMagicCost>(), "readText", true);
		Build.Set(data.GetComponent<ReadMagicCost>(), "text", Build.Text("StageText/magic.txt"));
		Build.Set(data.GetComponent<SaveData>(), "explanationText", Build.Text("Resources/explanation.txt"));
		SetItemAssets(data);
	}

	private static GameObject MainCamera(Vector3 position, Vector3 lookAt)
	{
		// The MainCamera tag is what makes this object Camera.main. In the stub, Camera.main is
		// the first object with that tag that has a Camera, and the host's pick and look commands
		// rely on it.
		GameObject camera = Build.Make("Main Camera", null, typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = position;
		camera.transform.LookAt(lookAt);
		return camera;
	}

	/// <summary>Blocks that slide in, turn and settle; any key or the end goes to Title.</summary>
	private static void TitleAnimation()
	{
		// The camera looks at the origin from 10 units in front and 1 unit above, where the blocks
		// settle.
		MainCamera(new Vector3(0f, 1f, -10f), Vector3.zero);
		for (int i = 0; i < 4; i++)
		{
			GameObject block = GameObject.CreatePrimitive(PrimitiveType.Cube);
			block.name = "TitleBlock";
			TitleAnimationBlock anim = block.AddComponent<TitleAnimationBlock>();
			// This spaces the four blocks 1.5 apart around x = 0, so i = 0..3 gives x = -2.25,
			// -0.75, 0.75 and 2.25.
			float x = i * 1.5f - 2.25f;
			// Each block gets four points at its own x: one high at y = 10, one at y = 0.5, and
			// two at y = 0, with z of -0.5 and 0.
			Build.Set(anim, "start", new Vector3(x, 10f, 0f));
			Build.Set(anim, "end1", new Vector3(x, 0.5f, 0f));
			Build.Set(anim, "original", new Vector3(x, 0f, -0.5f));
			Build.Set(anim, "end2", new Vector3(x, 0f, 0f));
		}
	}

	/// <summary>The title menu of six buttons, with characters strolling about.</summary>
	private static void Title()
	{
		MainCamera(new Vector3(0f, 8f, -14f), Vector3.zero);
		Build.Make("SunLight", null, typeof(Light), typeof(SunLight));

		GameObject rootObject = Build.Make("Root", null, typeof(Title.Root), typeof(CreateObjectPool));
		Title.Root root = rootObject.GetComponent<Title.Root>();
		Build.Set(rootObject.GetComponent<CreateObjectPool>(), "objects", Build.NestedArray(typeof(CreateObjectPool), "Objects"));

		GameObject chara = Build.Make("Chara", null);
		Build.Make("Model", chara.transform, typeof(Animator));
		// MakePrefab takes Chara and its Model child out of the scene's object lists, so they
		// never wake or update. They serve only as the original handed to Build.Nested with a
		// count of 3.
		Engine.MakePrefab(chara);
		Build.Set(root, "charas", Build.NestedArray(typeof(Title.Root), "Chara", Build.Nested(typeof(Title.Root), "Chara", chara, 3)));

		GameObject canvas = Build.MakeUI("Canvas", null);
		Title.MenuButton menu = Build.MakeUI("MenuButton", canvas.transform, typeof(Title.MenuButton)).GetComponent<Title.MenuButton>();
		// Each pair is a scene name and the label shown on the button. The name goes to
		// Build.Button and, on a click, to root.Load.
		string[][] buttons =
		{
			new[] { "LevelSelect", "レベル" }, new[] { "Endless", "エンドレス" }, new[] { "Ranking", "ランキング" },
			new[] { "Collection", "コレクション" }, new[] { "Galley", "ギャラリー" }, new[] { "KeyConfig", "キー設定" },
		};
		// Because the lambda captures its own b, each button loads its own scene. ToArray runs the
		// Select at once, so all six buttons exist before they are stored on the menu.
		Build.Set(menu, "buttons", buttons.Select(b => Build.Button(b[0], menu.transform, b[1], () => root.Load(b[0]))).ToArray());
		Build.Set(root, "menu", menu);
	}

	/// <summary>Each active block of the cube: its position, material and the enemy in it.</summary>
	public static void PrintCube(TextWriter output)
	{
		// The output follows FindObjectsOfType order and is not sorted. A block with a disabled
		// Renderer is skipped, while one with no Renderer is still printed, with "-" for its
		// material.
		foreach (Puzzle.Block block in UnityEngine.Object.FindObjectsOfType<Puzzle.Block>())
		{
			Renderer r = block.GetComponent<Renderer>();
			if (r != null && !r.enabled) continue;
			Vector3 p = block.transform.position;
			// Each line reads "block x y z material enemy", with " mark" added when marked.
			// Coordinates are rounded to whole units, so a block at (1.0001, -0.4999, 2) prints as
			// 1 0 2.
			output.WriteLine(string.Format("block {0} {1} {2} {3} {4}", Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z),
				r == null || r.material == null ? "-" : r.material.name, block.enemy == null ? "-" : block.enemy.enemyName) + (block.isMarking ? " mark" : ""));
		}
	}
}
