using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The level select and the endless stage choice, which read their groups and stages from
/// StageText.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Three level buttons named from mode.txt, each with its ground and skybox; ReadFile may
	/// replace the bundled texts with the files beside the data.
	/// </summary>
	private static void LevelSelect()
	{
		GameObject rootObject = Build.Make("Root", null,
			typeof(LevelSelect.Root), typeof(LevelSelect.ReadFile), typeof(Endless.StageGroupData), typeof(Endless.StageTextData));
		LevelSelect.Root root = rootObject.GetComponent<LevelSelect.Root>();
		Build.Set(rootObject.GetComponent<LevelSelect.ReadFile>(), "readOutFile", true);
		Endless.StageGroupData group = Build.Set(rootObject.GetComponent<Endless.StageGroupData>(), "stageGroupText", Build.Text("StageText/mode.txt"));
		Endless.StageTextData stages = Build.Set(rootObject.GetComponent<Endless.StageTextData>(), "stageText", Build.Text("StageText/stage.txt"));
		Build.Set(root, "stageGroup", group);
		Build.Set(root, "stageText", stages);

		GameObject canvas = Build.MakeUI("Canvas", null);
		int[] indexes = { 0, 1, 2 };
		Build.Set(root, "levels", indexes.Select(i => Build.Button("Level" + (i + 1), canvas.transform, string.Empty, () => root.OnButton(i))).ToArray());
		Build.Set(root, "grounds", indexes.Select(i => Build.Make("Ground" + (i + 1), null)).ToArray());
		Build.Set(root, "skyboxes", indexes.Select(i => new Material("Skybox" + (i + 1))).ToArray());
	}

	/// <summary>Three stage cards showing size, speed and bombs; clicking one plays it.</summary>
	private static void Endless()
	{
		GameObject rootObject = Build.Make("Root", null, typeof(Endless.Root), typeof(Endless.StageGroupData));
		Endless.Root root = rootObject.GetComponent<Endless.Root>();
		Build.Set(rootObject.GetComponent<Endless.StageTextData>(), "stageText", Build.Text("StageText/stage.txt"));
		Build.Set(rootObject.GetComponent<Endless.StageGroupData>(), "stageGroupText", Build.Text("StageText/endless.txt"));

		GameObject canvas = Build.MakeUI("Canvas", null);
		Build.Set(root, "stages", Enumerable.Range(1, 3).Select(i => StageCard("Stage" + i, canvas.transform, root)).ToArray());
	}

	/// <summary>A card whose click sets its stage and then loads it.</summary>
	private static Endless.Stage StageCard(string name, Transform parent, Endless.Root root)
	{
		Endless.Stage stage = Build.MakeUI(name, parent, typeof(Image), typeof(Endless.Stage)).GetComponent<Endless.Stage>();
		foreach (string field in new[] { "size", "speed", "bomb" })
		{
			Endless.Number number = Build.MakeUI(char.ToUpper(field[0]) + field.Substring(1), stage.transform, typeof(Text), typeof(Endless.Number)).GetComponent<Endless.Number>();
			Build.Set(number, "text", number.GetComponent<Text>());
			Build.Set(stage, field, number);
		}
		EventTrigger.Entry click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
		click.callback.AddListener(e => stage.SetStageData());
		click.callback.AddListener(e => root.Load());
		stage.GetComponent<EventTrigger>().triggers.Add(click);
		return stage;
	}
}
