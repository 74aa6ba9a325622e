using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The saved records: the rankings, the bonus collection and the tool that fills the collection.
/// </summary>
public static partial class Scenes
{
	private static readonly string[] levelNames = { "Easy", "Normal", "Hard" };

	/// <summary>
	/// Ten score rows and ten time rows, the level toggles, the name field shown when this game
	/// placed, and Back.
	/// </summary>
	private static void Ranking()
	{
		GameObject rootObject = Build.Make("Root", null, typeof(Ranking.Root));
		Ranking.Root root = rootObject.GetComponent<Ranking.Root>();

		GameObject canvas = Build.MakeUI("Canvas", null);
		Ranking.ScoreCanvas scoreCanvas = Build.MakeUI("ScoreCanvas", canvas.transform, typeof(Ranking.ScoreCanvas)).GetComponent<Ranking.ScoreCanvas>();
		Build.Set(scoreCanvas, "scoreParents", Enumerable.Range(1, 10).Select(i => RankingRow("Score" + i, scoreCanvas.transform, i)).ToArray());
		Build.Set(scoreCanvas, "timeParents", Enumerable.Range(1, 10).Select(i => RankingRow("Time" + i, scoreCanvas.transform, i)).ToArray());
		Build.Set(scoreCanvas, "myScore", Build.Label("MyScore", scoreCanvas.transform, string.Empty));
		Build.Set(scoreCanvas, "myTime", Build.Label("MyTime", scoreCanvas.transform, string.Empty));

		// The name field over a dimming mask; Enter or OK ends the edit with the typed name.
		Build.Set(scoreCanvas, "mask", Build.Image("Mask", canvas.transform));
		GameObject input = Build.MakeUI("Input", canvas.transform, typeof(InputField), typeof(Ranking.InputButton));
		InputField field = input.GetComponent<InputField>();
		field.onEndEdit.AddListener(root.OnEndEdit);
		Build.Set(scoreCanvas, "input", input.transform);
		Build.Set(scoreCanvas, "inputText", Build.Label("Placeholder", input.transform, "名前を入力"));
		Build.Set(input.GetComponent<Ranking.InputButton>(), "input", field);
		Build.Set(input.GetComponent<Ranking.InputButton>(), "button", Build.Button("OK", input.transform, "OK", () => field.onEndEdit.Invoke(field.text)));
		Build.Set(root, "canvas", scoreCanvas);

		GameObject group = Build.MakeUI("Levels", canvas.transform, typeof(ToggleGroup));
		Build.Set(root, "levels", levelNames.Select(n => LevelToggle(n, group.GetComponent<ToggleGroup>(), false, root.OnLevelToggle)).ToArray());
		Build.Button("Back", canvas.transform, "戻る", root.OnEndButton);
	}

	/// <summary>A table row: its rank, then the name and the value ScoreCanvas fills (children 1 and 2).</summary>
	private static RectTransform RankingRow(string name, Transform parent, int rank)
	{
		GameObject row = Build.MakeUI(name, parent);
		Build.Label("Rank", row.transform, rank.ToString());
		Build.Label("Name", row.transform, string.Empty);
		Build.Label("Value", row.transform, string.Empty);
		return (RectTransform)row.transform;
	}

	/// <summary>
	/// A level toggle of the group, on or off as the scene holds it, then calling onChange with
	/// itself on each change.
	/// </summary>
	private static Toggle LevelToggle(string name, ToggleGroup group, bool isOn, System.Action<Toggle> onChange)
	{
		Toggle toggle = Build.MakeUI(name, group.transform, typeof(Toggle)).GetComponent<Toggle>();
		Build.Label("Label", toggle.transform, name);
		toggle.group = group;
		toggle.isOn = isOn;
		toggle.onValueChanged.AddListener(on => onChange(toggle));
		return toggle;
	}

	/// <summary>
	/// Every bonus (they register with the root), three scrolling lists side by side on a strip,
	/// the level toggles, the detail of the entry under the pointer, the rate and best combo, and
	/// Return.
	/// </summary>
	private static void Collection()
	{
		GameObject rootObject = Build.Make("Root", null, typeof(Collection.Root));
		rootObject.tag = "GameController";
		AddBonuses(rootObject);

		GameObject canvas = Build.MakeUI("Canvas", null);
		Collection.BonusUI bonusUI = Build.MakeUI("BonusUI", canvas.transform, typeof(Collection.BonusUI)).GetComponent<Collection.BonusUI>();
		RectTransform strip = (RectTransform)Build.MakeUI("Strip", bonusUI.transform).transform;
		strip.sizeDelta = new Vector2(2400f, 300f);
		Build.Set(bonusUI, "bonusScroll", strip);

		GameObject node = Build.MakeUI("Node", null, typeof(Collection.Node), typeof(EventTrigger));
		((RectTransform)node.transform).sizeDelta = new Vector2(800f, 40f);
		Build.Set(node.GetComponent<Collection.Node>(), "text", Build.Label("Name", node.transform, string.Empty));
		EventTrigger.Entry enter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
		enter.callback.AddListener(node.GetComponent<Collection.Node>().OnPointerEnter);
		node.GetComponent<EventTrigger>().triggers.Add(enter);
		Engine.MakePrefab(node);

		ScrollControl[] scrolls = levelNames.Select(n => BonusList(n, strip, node)).ToArray();
		Build.Set(bonusUI, "scrolls", scrolls);
		Build.Set(bonusUI, "scrollbars", scrolls.Select(s => s.GetComponentInChildren<Scrollbar>()).ToArray());

		GameObject detail = Build.MakeUI("Detail", bonusUI.transform);
		Build.Set(bonusUI, "bonusName", Build.Label("Name", detail.transform, string.Empty));
		Build.Set(bonusUI, "bonusScore", Build.Label("Score", detail.transform, string.Empty));
		Build.Set(bonusUI, "bonusNeed", Build.MakeUI("Need", detail.transform, typeof(HyphenationJpn)).GetComponent<HyphenationJpn>());
		Build.Set(bonusUI, "bonusRateText", Build.Label("RateText", bonusUI.transform, string.Empty));
		Build.Set(bonusUI, "bonusRateValue", Build.Label("RateValue", bonusUI.transform, string.Empty));
		Build.Set(bonusUI, "bonusComboText", Build.Label("ComboText", bonusUI.transform, string.Empty));
		Build.Set(bonusUI, "bonusComboValue", Build.Label("ComboValue", bonusUI.transform, string.Empty));

		ToggleGroup group = Build.MakeUI("Levels", bonusUI.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		foreach (string n in levelNames) LevelToggle(n, group, n == "Easy", t => bonusUI.OnLevelSelect());
		Build.Set(bonusUI, "toggleGroup", group);
		Build.Set(rootObject.GetComponent<Collection.Root>(), "bonusUI", bonusUI);

		Build.Button("Return", canvas.transform, "戻る", rootObject.GetComponent<Collection.Root>().OnReturn);
	}

	/// <summary>
	/// The trigger's call of Node.OnPointerEnter, bound to the node so that each copy of the
	/// prefab calls its own, as a saved event's target is.
	/// </summary>
	private static void OnPointerEnter(this Collection.Node node, BaseEventData data)
	{
		node.OnPointerEnter();
	}

	/// <summary>
	/// One level's list: a view 300 high showing 8 rows of 40 (so a level needs 9 entries or
	/// more), its viewport, the content the rows go in and a scroll bar at the top.
	/// </summary>
	private static ScrollControl BonusList(string name, Transform strip, GameObject node)
	{
		GameObject view = Build.MakeUI(name, strip, typeof(ScrollRect), typeof(ScrollControl));
		((RectTransform)view.transform).sizeDelta = new Vector2(800f, 300f);
		GameObject viewport = Build.MakeUI("Viewport", view.transform);
		view.GetComponent<ScrollRect>().viewport = (RectTransform)viewport.transform;
		ScrollControl scroll = view.GetComponent<ScrollControl>();
		Build.Set(scroll, "nodePrefab", node);
		Build.Set(scroll, "scrollView", view.transform);
		Build.Set(scroll, "content", Build.MakeUI("Content", viewport.transform).transform);
		Scrollbar bar = Build.MakeUI("Scrollbar", view.transform, typeof(Scrollbar)).GetComponent<Scrollbar>();
		bar.value = 1f;
		Build.Set(scroll, "vertical", bar);
		return scroll;
	}

	/// <summary>The tool that marks every bonus of the explanation text earned.</summary>
	private static void MakePerfectCollection()
	{
		GameObject rootObject = Build.Make("Root", null, typeof(MakePerfectCollection.Root));
		Build.Set(rootObject.GetComponent<MakePerfectCollection.Root>(), "explanationText", Build.Text("Resources/explanation.txt"));
	}
}
