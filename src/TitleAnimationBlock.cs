using UnityEngine;
using System.Collections;

public class TitleAnimationBlock : MonoBehaviour {

	[SerializeField]
	private Vector3 start;
	[SerializeField]
	private Vector3 end1;
	/// <summary>
	/// The point that the block rotates around in the second phase.
	/// </summary>
	[SerializeField]
	private Vector3 original;
	[SerializeField]
	private Vector3 end2;

	// Use this for initialization
	void Start () {
		StartCoroutine(Move());
	}

	/// <summary>
	/// Runs three timed phases: a one-second slide from start to end1, a one-second 0 to 90 degree
	/// swing about original, then a two-second hold; a key press in any phase jumps straight to
	/// Fade.
	/// </summary>
	private IEnumerator Move()
	{
		transform.position = start;

		float timer = 0f;
		while(true)
		{
			if(Input.anyKeyDown)
			{
				yield return StartCoroutine(Fade());
				yield break;
			}

			timer += Time.deltaTime;
			float rate = 1f;

			// Dividing by one makes each phase last one second, so timer 0.5 gives rate 0.5,
			// halfway.
			rate = timer / 1f;

			if(rate >= 1f)
			{
				break;
			}

			rate = Mathf.Clamp01(rate);

			Vector3 pos = Vector3.Lerp(start, end1, rate);

			transform.position = pos;

			yield return null;
		}
		transform.position = end1;

		timer = 0f;
		while(true)
		{
			if(Input.anyKeyDown)
			{
				yield return StartCoroutine(Fade());
				yield break;
			}

			timer += Time.deltaTime;

			float rate = 1f;

			rate = timer / 1f;

			if(rate >= 1f)
			{
				break;
			}

			rate = Mathf.Clamp01(rate);

			float angle = Mathf.Lerp(0f, 90f, rate);

			// Resetting the pose every frame makes RotateAround apply the absolute angle instead
			// of adding to last frame's rotation.
			transform.rotation =  Quaternion.identity;
			transform.position = end1;
			transform.RotateAround(original, Vector3.left, angle);
	
			yield return null;
		}
		// The loop exits before drawing rate 1, so the exact final pose is set here.
		transform.rotation = Quaternion.identity;
		transform.position = end1;
		transform.RotateAround(original, Vector3.left, 90f);

		timer = 0f;
		while(timer < 2f)
		{
			if(Input.anyKeyDown)
			{
				yield return StartCoroutine(Fade());
				yield break;
			}

			timer += Time.deltaTime;
			yield return null;
		}
		yield return StartCoroutine(Fade());
	}

	private IEnumerator Fade()
	{
		Data.fade.FadeStart(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0.5f);
		yield return null;

		do
		{
			yield return null;
		}
		while(Data.fade.isFading);

		// Reloads the Title scene once the fade has finished.
		Application.LoadLevel("Title");
	}
}
