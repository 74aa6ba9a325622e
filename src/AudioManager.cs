using UnityEngine;
using System.Collections;

/// <summary>
/// BGMとSEを鳴らす。最初に使われたときに作られ、シーンが切り替わっても残る。
/// </summary>
public class AudioManager : MonoBehaviour
{
	private static AudioManager instance;
	public static AudioManager Instance
	{
		get
		{
			if( instance == null )
			{
				GameObject go = new GameObject( "AudioManager" );
				// Awake is called by hand so the instance is set before it is returned here; the
				// isAwake flag stops Unity's own Awake call from running it twice.
				go.AddComponent<AudioManager>().Awake();
			}

			return instance;
		}
	}

	/// <summary>
	/// 最後に再生したBGMのキー。StopBGMで空になる
	/// </summary>
	[HideInInspector]
	public string preBgmKey = string.Empty;

	private bool isAwake = false;
	private AudioSource bgmSource;
	private AudioSource seSource;

	void Awake()
	{
		if( isAwake )
		{
			return;
		}

		isAwake = true;

		if( instance == null )
		{
			instance = this;

			// シーンが切り替わってもオブジェクトを削除しない
			DontDestroyOnLoad( gameObject );

			bgmSource = gameObject.AddComponent<AudioSource>();
			bgmSource.loop = true;
			seSource = gameObject.AddComponent<AudioSource>();
		}
		else
		{
			Destroy( gameObject );
		}
	}

	/// <summary>
	/// BGMを再生する
	/// </summary>
	/// <param name="key">Resources/BGM 内のクリップ名</param>
	/// <param name="fadeOutTime">再生中のBGMを消すまでの時間。(秒)</param>
	/// <param name="fadeInTime">新しいBGMの音量が上がりきるまでの時間。(秒)</param>
	public void PlayBGM( string key, float fadeOutTime, float fadeInTime )
	{
		// A fade still running from an earlier call is dropped; the new one starts from the
		// current volume.
		StopAllCoroutines();
		preBgmKey = key;
		AudioClip clip = Resources.Load<AudioClip>( "BGM/" + key );
		StartCoroutine( ChangeBGM( clip, fadeOutTime, fadeInTime ) );
	}

	/// <summary>
	/// BGMを止める。0秒ならすぐに止める
	/// </summary>
	public void StopBGM( float fadeTime )
	{
		StopAllCoroutines();
		preBgmKey = string.Empty;
		if( fadeTime <= 0f )
		{
			StopSource();
		}
		else
		{
			StartCoroutine( FadeOutBGM( fadeTime ) );
		}
	}

	/// <summary>
	/// SEを1回鳴らす
	/// </summary>
	public void PlaySE( string key )
	{
		AudioClip clip = Resources.Load<AudioClip>( "SE/" + key );
		// A missing clip is simply not played.
		if( clip != null )
		{
			seSource.PlayOneShot( clip );
		}
	}

	private IEnumerator ChangeBGM( AudioClip clip, float fadeOutTime, float fadeInTime )
	{
		// bgmSource.clip is cleared whenever the BGM stops, so a set clip means a track is playing.
		if( bgmSource.clip != null )
		{
			if( fadeOutTime > 0f )
			{
				yield return StartCoroutine( FadeVolume( 0f, fadeOutTime ) );
			}
			StopSource();
		}

		if( clip == null )
		{
			yield break;
		}

		bgmSource.clip = clip;
		bgmSource.volume = 0f;
		bgmSource.Play();
		if( fadeInTime > 0f )
		{
			yield return StartCoroutine( FadeVolume( 1f, fadeInTime ) );
		}
		bgmSource.volume = 1f;
	}

	private IEnumerator FadeOutBGM( float fadeTime )
	{
		yield return StartCoroutine( FadeVolume( 0f, fadeTime ) );
		StopSource();
	}

	/// <summary>
	/// BGMの音量を今の値から to まで time 秒で変える
	/// </summary>
	private IEnumerator FadeVolume( float to, float time )
	{
		float from = bgmSource.volume;
		float timer = 0f;
		while( timer < time )
		{
			timer += Time.deltaTime;
			bgmSource.volume = Mathf.Lerp( from, to, Mathf.Clamp01( timer / time ) );
			yield return null;
		}
		bgmSource.volume = to;
	}

	private void StopSource()
	{
		bgmSource.Stop();
		bgmSource.clip = null;
	}
}
