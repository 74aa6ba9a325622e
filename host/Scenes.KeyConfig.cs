using UnityEngine;
using UnityEngine.UI;

/// <summary>The key settings: a row per action, each rebound with its Change button, and Return.</summary>
public static partial class Scenes
{
	/// <summary>
	/// KeyUI (tag Menu) makes a row from the node prefab for each action under its content;
	/// Return goes back to Title unless a row is being changed.
	/// </summary>
	private static void KeyConfig()
	{
		GameObject rootObject = Build.Make("Root", null, typeof(KeyConfig.Root));

		GameObject canvas = Build.MakeUI("Canvas", null);
		GameObject keyUI = Build.MakeUI("KeyUI", canvas.transform, typeof(KeyConfig.KeyUI));
		keyUI.tag = "Menu";
		Build.Set(keyUI.GetComponent<KeyConfig.KeyUI>(), "nodeParent", Build.MakeUI("Content", keyUI.transform).transform);

		// A row: the bound key, the action's name and the button that starts and then saves a change.
		GameObject node = Build.MakeUI("Node", null, typeof(KeyConfig.Node));
		KeyConfig.Node script = node.GetComponent<KeyConfig.Node>();
		Build.Set(script, "KeyName", Build.Label("KeyName", node.transform, string.Empty));
		Build.Set(script, "KEYName", Build.Label("KEYName", node.transform, string.Empty));
		Button change = Build.Button("Change", node.transform, "変更", script.OnButton);
		Build.Set(script, "button", change);
		Build.Set(script, "buttonText", change.GetComponentInChildren<Text>());
		Build.Set(keyUI.GetComponent<KeyConfig.KeyUI>(), "nodePrefab", Engine.MakePrefab(node));

		Build.Button("Return", canvas.transform, "戻る", rootObject.GetComponent<KeyConfig.Root>().OnReturn);
	}
}
