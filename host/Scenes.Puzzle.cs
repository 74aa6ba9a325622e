using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The puzzle round, and the assets it shares with other scenes: the block and enemy prefabs,
/// the block materials and each level's ground and sky.
/// </summary>
public static partial class Scenes
{
	private static GameObject blockPrefab;
	private static GameObject explosionPrefab;
	private static Material[] blockMaterials;
	private static GameObject[] enemyPrefabs;
	private static GameObject nodePrefab;
	private static GameObject lineHintTextPrefab;
	private static GameObject markPrefab;
	private static GameObject freeHintCanvasPrefab;
	private static GameObject freeHintTextPrefab;
	private static Material xRayMaterial;

	/// <summary>The prefabs and materials, made once and kept as the project's assets are.</summary>
	private static void CreateAssets()
	{
		// Assets are made once and reused by every later Puzzle scene and by CreateData. Prefabs
		// sit outside every scene, so they outlive scene loads. The guard also stops the Resources
		// keys below from being added a second time.
		if (blockPrefab != null) return;
		// The order is the contract with Puzzle(), which binds these by index to the fields
		// "normal" … "select". Index 0 is the plain block material.
		blockMaterials = new[] { "Normal", "Show", "Leader", "Nasu", "Kyuri", "Select" }.Select(n => new Material(n)).ToArray();

		blockPrefab = GameObject.CreatePrimitive(PrimitiveType.Cube);
		blockPrefab.name = "Block";
		blockPrefab.tag = "Block";
		blockPrefab.layer = LayerMask.NameToLayer("Block");
		blockPrefab.GetComponent<Renderer>().material = blockMaterials[0];
		blockPrefab.AddComponent<Puzzle.Block>();
		// This is made a prefab while its scene builds, so the Block script on it never wakes.
		// Only its clones do.
		Engine.MakePrefab(blockPrefab);

		explosionPrefab = Build.Make("Explosion", null, typeof(Puzzle.Explosion));
		// The particle object is a child, so MakePrefab takes it into the prefab with its parent.
		Build.Make("Particle", explosionPrefab.transform, typeof(ParticleSystem));
		Engine.MakePrefab(explosionPrefab);

		// The order must match the field names at the end of Puzzle(): Leader, HP, SHP, MP, SMP,
		// Normal. The S variants are the ones built with isSmall true.
		enemyPrefabs = new[]
		{
			Enemy<EnemyLeader>("Leader", "hitLeader", false), Enemy<EnemyHp>("HP", "hitHp", false), Enemy<EnemyHp>("SHP", "hitHp", true),
			Enemy<EnemyMp>("MP", "hitMp", false), Enemy<EnemyMp>("SMP", "hitMp", true), Enemy<EnemyNormal>("Normal", "hitNormal", false),
		};

		nodePrefab = Build.MakeUI("Node", null, typeof(Puzzle.Node), typeof(Toggle), typeof(Animator));
		Puzzle.Node node = nodePrefab.GetComponent<Puzzle.Node>();
		Toggle toggle = nodePrefab.GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(node.OnValueChanged);
		// Build.Set takes field names as strings, so they must match the fields of Puzzle.Node.
		Build.Set(node, "toggle", toggle);
		Build.Set(node, "itemName", Build.Label("Name", nodePrefab.transform, ""));
		Build.Set(node, "need", Build.Label("Need", nodePrefab.transform, ""));
		Build.Set(node, "textNormalColor", Color.white);
		Build.Set(node, "textDisableColor", Color.gray);
		Engine.MakePrefab(nodePrefab);

		lineHintTextPrefab = Build.Make("LineHintText", null, typeof(LineHintPrefab));
		Build.Set(lineHintTextPrefab.GetComponent<LineHintPrefab>(), "txt1", Build.Label("Text1", lineHintTextPrefab.transform, ""));
		Build.Set(lineHintTextPrefab.GetComponent<LineHintPrefab>(), "txt2", Build.Label("Text2", lineHintTextPrefab.transform, ""));
		Engine.MakePrefab(lineHintTextPrefab);

		markPrefab = Build.Make("Mark", null, typeof(MarkPrefab));
		markPrefab.tag = "Mark";
		Build.Make("Model", markPrefab.transform, typeof(MeshRenderer)).GetComponent<Renderer>().material = new Material("Mark");
		Build.Set(markPrefab.GetComponent<MarkPrefab>(), "colors", new[] { Color.red, Color.white });
		Engine.MakePrefab(markPrefab);

		freeHintCanvasPrefab = Build.MakeUI("FreeHintCanvas", null);
		Build.MakeUI("Panel", freeHintCanvasPrefab.transform, typeof(FreeHintSizeFitter));
		Engine.MakePrefab(freeHintCanvasPrefab);
		// This Label's own object becomes the prefab. MakePrefab returns the same object it was
		// given.
		freeHintTextPrefab = Engine.MakePrefab(Build.Label("FreeHintText", null, "").gameObject);
		xRayMaterial = new Material("XRay");

		// This gives six Resources keys, such as "EasyGround", "EasySky", … "HardSky".
		foreach (string level in new[] { "Easy", "Normal", "Hard" })
		{
			GameObject ground = Build.Make(level + "Ground", null, typeof(MeshRenderer));
			// The ground sits at y = -10.
			ground.transform.position = Vector3.down * 10f;
			Resources.Add(level + "Ground", Engine.MakePrefab(ground));
			Resources.Add(level + "Sky", new Material(level + "Sky"));
		}
	}

	/// <summary>An enemy: its script on the root and its model, with the Animator, as the first child.</summary>
	private static GameObject Enemy<T>(string name, string hitSE, bool isSmall) where T : Enemy
	{
		GameObject enemy = Build.Make("Enemy" + name, null, typeof(T));
		// The model is the first and only child, and the only entry of "models".
		GameObject model = Build.Make("Model", enemy.transform, typeof(Animator));
		T script = enemy.GetComponent<T>();
		Build.Set(script, "models", new[] { model });
		Build.Set(script, "explosionPrefab", explosionPrefab);
		Build.Set(script, "hitSEKeys", new[] { hitSE });
		// Only EnemyHp and EnemyMp are given isSmall. For the other types the argument is ignored.
		if (typeof(T) == typeof(EnemyHp) || typeof(T) == typeof(EnemyMp)) Build.Set(script, "isSmall", isSmall);
		return Engine.MakePrefab(enemy);
	}

	/// <summary>A puzzle round: the cube, the menu with its bars and log, the camera and the game-over canvas.</summary>
	private static void Puzzle()
	{
		// The Cube fields set below need the prefabs and materials, so the assets must exist
		// first.
		CreateAssets();
		GameObject camera = MainCamera(Vector3.zero, Vector3.forward);
		camera.AddComponent<Puzzle.CameraControl>();

		GameObject controller = Build.Make("Root", null, typeof(Puzzle.SetStageData), typeof(Puzzle.Cube), typeof(Puzzle.Root),
			typeof(Puzzle.Hint), typeof(CreateGround));
		// Scripts look this object up by tag.
		controller.tag = "GameController";
		Puzzle.Cube cube = controller.GetComponent<Puzzle.Cube>();
		Build.Set(cube, "blockPrefab", blockPrefab);
		string[] materials = { "normal", "show", "leader", "nasu", "kyuri", "select" };
		// The field names pair by index with blockMaterials. Reordering either list swaps
		// materials.
		for (int i = 0; i < materials.Length; i++) Build.Set(cube, materials[i], blockMaterials[i]);
		string[] enemies = { "enemyLeader", "enemyHP", "enemySHP", "enemyMP", "enemySMP", "enemyNormal" };
		// These pair by index with enemyPrefabs. For example, i = 2 sets "enemySHP" to the small
		// HP enemy.
		for (int i = 0; i < enemies.Length; i++) Build.Set(cube, enemies[i], enemyPrefabs[i]);

		Puzzle.Root root = controller.GetComponent<Puzzle.Root>();
		Build.Set(root, "hint", controller.GetComponent<Puzzle.Hint>());

		GameObject canvas = Build.MakeUI("Menu", null, typeof(Puzzle.Menu));
		canvas.tag = "Menu";
		Puzzle.Menu menu = canvas.GetComponent<Puzzle.Menu>();
		Build.Set(menu, "hp", StatusBar("HP", canvas.transform));
		Build.Set(menu, "mp", StatusBar("MP", canvas.transform));
		Build.Set(menu, "ap", StatusBar("AP", canvas.transform));
		Build.Set(menu, "log", Build.Label("Log", canvas.transform, ""));
		Build.Set(menu, "score", Build.Label("Score", canvas.transform, ""));
		Build.Set(menu, "timer", Build.Label("Timer", canvas.transform, ""));
		Build.Set(menu, "enemyInfo", Build.Label("EnemyInfo", canvas.transform, ""));
		Button start = Build.Button("Start", canvas.transform, "スタート", root.OnStart);
		Build.Set(menu, "start", start);
		Button item = Build.Button("Item", canvas.transform, "魔法", root.OnItem);
		Build.Set(menu, "item", item);
		GameObject itemMenuObject = Build.MakeUI("ItemMenu", canvas.transform, typeof(Puzzle.ItemMenu));
		Puzzle.ItemMenu itemMenu = itemMenuObject.GetComponent<Puzzle.ItemMenu>();
		GameObject scrollView = Build.MakeUI("ScrollView", itemMenuObject.transform);
		Build.Set(itemMenu, "menu", menu);
		Build.Set(itemMenu, "scrollView", scrollView.transform);
		Build.Set(itemMenu, "content", Build.MakeUI("Content", scrollView.transform, typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>());
		Build.Set(itemMenu, "nodePrefab", nodePrefab.transform);
		Build.Set(itemMenu, "explanation", Build.Label("Explanation", Build.MakeUI("ExplanationPanel", itemMenuObject.transform).transform, ""));
		Build.Set(root, "itemMenu", itemMenu);
		Button itemCancel = Build.Button("ItemCancel", canvas.transform, "キャンセル", itemMenu.OnCancel);
		Build.Set(menu, "itemCancel", itemCancel);
		Button itemUseCancel = Build.Button("ItemUseCancel", canvas.transform, "キャンセル", null);
		Build.Set(menu, "itemUseCancel", itemUseCancel);
		// Each button is followed by its key. Both cancel buttons share MAGIC_CANSEL, which is
		// fine because KeyButton clicks only a button that is shown.
		KeyButtons(canvas, start, KeyData.KEY.MIX, item, KeyData.KEY.MAGIC, itemCancel, KeyData.KEY.MAGIC_CANSEL,
			itemUseCancel, KeyData.KEY.MAGIC_CANSEL);
		Build.Set(menu, "damageImage", Build.Image("Damage", canvas.transform));

		// This canvas is only found by its tag.
		Build.MakeUI("LineHintCanvas", null).tag = "LineHint";

		GameObject gameOver = Build.MakeUI("GameOverCanvas", null, typeof(GameOverCanvas));
		Image gameOverImage = Build.Image("GameOver", gameOver.transform);
		// The game-over image starts hidden.
		gameOverImage.gameObject.SetActive(false);
		Build.Set(gameOver.GetComponent<GameOverCanvas>(), "image", gameOverImage);
		Build.Set(root, "gameOverCanvas", gameOver.GetComponent<GameOverCanvas>());
	}

	/// <summary>What the magic items on the Data object show and place.</summary>
	private static void SetItemAssets(GameObject data)
	{
		// CreateData calls this before any Puzzle scene is built, so the prefabs may not exist
		// yet.
		CreateAssets();
		Build.Set(data.GetComponent<FreeHint>(), "freeHintCanvas", freeHintCanvasPrefab);
		Build.Set(data.GetComponent<FreeHint>(), "freeHintText", freeHintTextPrefab);
		Build.Set(data.GetComponent<LineHint>(), "textPrefab", lineHintTextPrefab);
		Build.Set(data.GetComponent<Marking>(), "markPrefab", markPrefab);
		Build.Set(data.GetComponent<XRay>(), "blockMaterial", xRayMaterial);
		// The X-ray alpha runs from 255 down to 60.
		Build.Set(data.GetComponent<XRay>(), "startAlpha", 255);
		Build.Set(data.GetComponent<XRay>(), "endAlpha", 60);
	}

	/// <summary>KeyButton on a canvas, from pairs of a button and the key that clicks it while it is shown.</summary>
	private static void KeyButtons(GameObject canvas, params object[] bindings)
	{
		// Bindings are read in pairs, with element 2i as the button and 2i+1 as its key. An odd
		// last element is dropped: 5 items / 2 = 2 pairs.
		Build.Set(canvas.AddComponent<KeyButton>(), "buttons", Build.NestedArray(typeof(KeyButton), "ButtonData",
			Enumerable.Range(0, bindings.Length / 2).Select(i =>
				Build.Set(Build.Set(Build.Nested(typeof(KeyButton), "ButtonData"), "button", bindings[2 * i]), "key", bindings[2 * i + 1])).ToArray()));
	}

	/// <summary>A bar with its name and its current and maximum values.</summary>
	private static Puzzle.UIStatusBar StatusBar(string name, Transform parent)
	{
		GameObject bar = Build.MakeUI(name, parent, typeof(Puzzle.UIStatusBar));
		Puzzle.UIStatusBar status = bar.GetComponent<Puzzle.UIStatusBar>();
		Image image = Build.Image("Bar", bar.transform);
		// Every bar is 200 × 20.
		image.rectTransform.sizeDelta = new Vector2(200f, 20f);
		Build.Set(status, "bar", image);
		// The status name is the same as the bar object's name, such as "HP".
		Build.Set(status, "statusName", name);
		Build.Set(status, "textName", Build.Label("Name", bar.transform, ""));
		Build.Set(status, "textCurValue", Build.Label("Value", bar.transform, ""));
		Build.Set(status, "textMaxValue", Build.Label("Max", bar.transform, ""));
		return status;
	}

	/// <summary>The camera that builds a size-3 cube of primitives and orbits it with the arrow keys.</summary>
	private static void CameraMove()
	{
		MainCamera(Vector3.zero, Vector3.forward).AddComponent<CameraMove>();
	}
}
