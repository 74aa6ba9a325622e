using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The bonuses of the stage just won, listed by score with the totals, and the Next button.</summary>
	private static void Result()
	{
		GameObject rootObject = Build.Make("Root", null, typeof(Result.Root));
		rootObject.tag = "GameController";
		// Every bonus sits on the Root object that Result.Root is on.
		AddBonuses(rootObject);
		Result.Root root = rootObject.GetComponent<Result.Root>();

		GameObject canvas = Build.MakeUI("Canvas", null);
		Result.ScoreUI scoreUI = Build.MakeUI("ScoreUI", canvas.transform, typeof(Result.ScoreUI)).GetComponent<Result.ScoreUI>();
		Build.Set(scoreUI, "scrollContent", Build.MakeUI("Content", scoreUI.transform).transform);
		Build.Set(scoreUI, "scrollbar", Build.MakeUI("Scrollbar", scoreUI.transform, typeof(Scrollbar)).GetComponent<Scrollbar>());
		Build.Set(scoreUI, "scorePre", Build.Label("ScorePre", scoreUI.transform, string.Empty));
		Build.Set(scoreUI, "scoreCur", Build.Label("ScoreCur", scoreUI.transform, string.Empty));
		Build.Set(scoreUI, "scoreSum", Build.Label("ScoreSum", scoreUI.transform, string.Empty));

		GameObject node = Build.MakeUI("Node", null, typeof(Result.Node));
		Build.Set(node.GetComponent<Result.Node>(), "bonusName", Build.Label("Name", node.transform, string.Empty));
		Build.Set(node.GetComponent<Result.Node>(), "bonusScore", Build.Label("Score", node.transform, string.Empty));
		// The node becomes a prefab only after its two labels are its children, so the labels go
		// with it.
		Build.Set(scoreUI, "nodePrefab", Engine.MakePrefab(node).transform);
		Build.Set(root, "scoreUI", scoreUI);

		// The MIX key clicks Next.
		KeyButtons(canvas, Build.Button("Next", canvas.transform, "次へ", root.OnNext), KeyData.KEY.MIX);
	}

	/// <summary>
	/// Every bonus, with the fields the editor fills where the code has no usable default; the
	/// keys they reach are those of Resources/explanation.txt.
	/// </summary>
	public static void AddBonuses(GameObject go)
	{
		Type[] bonuses =
		{
			typeof(Result.CameraDontMove), typeof(Result.CameraMoveAllZ), typeof(Result.Clear), typeof(Result.ClearLate),
			typeof(Result.ClearLevel), typeof(Result.ClearTime), typeof(Result.ClearTurn), typeof(Result.Combo),
			typeof(Result.EnemyAll), typeof(Result.EnemyChain), typeof(Result.EnemyCounts), typeof(Result.EnemyHarf),
			typeof(Result.EnemyOneTurn), typeof(Result.EnemyOnly), typeof(Result.HitAverage), typeof(Result.NoMiss),
			typeof(Result.StatusFew), typeof(Result.StatusMax), typeof(Result.UseItemChain), typeof(Result.UseItemCount),
			typeof(Result.UseItemJust), typeof(Result.UseItemVariation), typeof(Result.UseNoItemVariation), typeof(Result.UseSameItem),
		};
		// Each type is added exactly once, so the GetComponent calls below find that single
		// instance.
		foreach (Type type in bonuses) go.AddComponent(type);
		// There are three ascending time limits: 60, 180 and 300.
		Build.Set(go.GetComponent<Result.ClearTime>(), "limits", new float[] { 60f, 180f, 300f });
		// This is an empty array rather than null.
		Build.Set(go.GetComponent<Result.EnemyAll>(), "overlaps", new Result.Bonus[0]);
		Build.Set(go.GetComponent<Result.UseItemChain>(), "BonusName", "魔法の連続使用");
		Build.Set(go.GetComponent<Result.UseSameItem>(), "itemKey", "Slow");
	}
}
