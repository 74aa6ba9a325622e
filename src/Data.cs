/*
 * Keeps one persistent Data object whose Awake caches the game-wide components on the same
 * GameObject (player, stage, puzzle, fade, key bindings, save, scene tracking, story and others)
 * and exposes them through static properties. The first instance to wake claims the static slot
 * and survives scene loads, and any later instance removes its own GameObject at once. Callers
 * must not use the static properties before that first Awake has run.
 */
using UnityEngine;

/// <summary>
/// データ全体
/// </summary>
public class Data : MonoBehaviour
{
	protected PlayerData cPlayer;						//プレイヤーステータス情報
	protected StageData cStage;							//ゲームデータ
	protected Puzzle.PuzzleData cPuzzle;
	protected Fade cFade;
	protected LevelStageData clsData;
	protected ReadMagicCost cMagic;
	protected KeyData cKey;
	protected SaveData cSave;
	protected PreScene cScene;
	protected StoryData cStory;

	//isntance
	private static Data instance = null;
	/// <summary>
	/// Each accessor reads through instance, so it throws a NullReferenceException if no Data has
	/// woken yet.
	/// </summary>
	public static PlayerData player { get { return instance.cPlayer; } }
	public static StageData stage { get { return instance.cStage; } }
	public static Puzzle.PuzzleData puzzle { get { return instance.cPuzzle; } }
	public static Fade fade { get { return instance.cFade; } }
	public static LevelStageData levelStage { get { return instance.clsData; } }
	public static ReadMagicCost magic { get { return instance.cMagic; } }
	public static KeyData key { get { return instance.cKey; } }
	public static SaveData save { get { return instance.cSave; } }
	public static PreScene scene { get { return instance.cScene; } }
	public static StoryData story { get { return instance.cStory; } }

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake() 
	{
		if( instance == null ) 
		{
			instance = this;

			// シーンが切り替わってもオブジェクトを削除しない
			DontDestroyOnLoad( gameObject );
			
			// GetComponent searches only this GameObject, so each component must sit beside Data
			// on it; a missing one is cached as null and its static accessor then returns null.
			cPlayer = GetComponent<PlayerData>();
			cFade = GetComponent<Fade>();
			cPuzzle = GetComponent<Puzzle.PuzzleData>();
			cStage = GetComponent<StageData>();
			clsData = GetComponent<LevelStageData>();
			cMagic = GetComponent<ReadMagicCost>();
			cKey = GetComponent<KeyData>();
			cSave = GetComponent<SaveData>();
			cScene = GetComponent<PreScene>();
			cStory = GetComponent<StoryData>();
			return;
		}
		
		// 2つ目以降のインスタンスにアタッチされているときは
		// ゲームオブジェクトを削除する
		
		// オブジェクトの削除は、フレームの最後で行われる。同フレームでインスタンスの削除が行われる
		// ため、同時に２つのインスタンスにアクセスでき、シーン遷移などが連続しておこると
		// ２つのインスタンスが同じゲームオブジェクトを参照して、ゲームオブジェクトの削除がおこなわれる場合が
		// ある。ライフサイクルが長すぎ。
		DestroyImmediate( gameObject );
	}
}
