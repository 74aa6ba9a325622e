/*
 * Clears keyCodes, then refills it with every value Enum.GetValues gives for KeyCode.
 */
using UnityEngine;
using System;

public partial class KeyData
{
	/// <summary>
	/// 全てのキーコードを取得
	/// </summary>
	void SetKeyCodes()
	{
		keyCodes.Clear();
		foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
		{
			keyCodes.Add(code);
		}
	}
}
