/// <summary>
/// ゲーム全体で使う定義
/// </summary>
public static class DataGlobal
{
	/// <summary>
	/// 難易度
	/// </summary>
	public enum MODE
	{
		EASY,
		NORMAL,
		HARD,
		NUM,
	}
}
