using UnityEngine;

/// <summary>
/// Draws a full-screen colour over the GUI that blends from one colour to another over a set time.
/// </summary>
public class Fade : MonoBehaviour 
{
	Texture2D texture;
	Color start = new Color(0, 0, 0, 0);
	Color end = new Color(0, 0, 0, 0);
	Color current = new Color(0, 0, 0, 0);
	float time = 1;
	float timer;

	/// <summary>
	/// フェードの開始時に初期化
	/// </summary>
	/// <param name="from">開始時の輝度。fromからなめらかに値が変化する</param>
	/// <param name="to">終了時の輝度を設定する</param>
	/// <param name="t">変化にかかる時間。(秒)</param>
	public void FadeStart(Color from, Color to, float t)
	{
		start = from;
		end = to;
		time = t;
		current = start;

		// A 1x1 texture is recoloured every GUI pass and stretched to cover the screen; the first
		// fade makes it, every later fade reuses it, and nothing is drawn before that.
		if (texture == null) texture = new Texture2D(1, 1);

		timer = 0;
	}

	/// <summary>
	/// 値を変化させる処理
	/// </summary>
	void Update()
	{
		timer += Time.deltaTime;
		float t = 0;
		// A zero or negative time jumps straight to the end colour.
		if( time <= 0 ) 
		{
			t = 1;
		}
		else
		{
			t = timer / time;
		}
		if (t < 1) 
		{	
			current = Color.Lerp(start, end, t);
		}
		else
		{
			current = end;
		}
	}

	/// <summary>
	/// True until the colour exactly equals the target, which the else branch in Update guarantees
	/// once the time has passed.
	/// </summary>
	public bool isFading { get { return current != end; } }

	/// <summary>
	/// 画面に描画する処理
	/// </summary>
	void OnGUI()
	{
		if( texture != null ) 
		{
			texture.SetPixel(0, 0, current);
			texture.Apply();
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);	
		}
	}
}
