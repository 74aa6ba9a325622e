/*
 * Maps the game's actions (the KEY enum) to Unity KeyCodes, reads the mapping from a text file
 * under the data folder, and writes it back on request. Awake fills the key-code list and the
 * display names first, then reads the file. If the file cannot be read, four built-in bindings are
 * used. If it is read, any action it leaves out gets the same built-in binding. Queries, polling
 * and saving all go through the keys dictionary, so an action with no entry reads as KeyCode.None
 * and never reports a press.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class KeyData : MonoBehaviour
{
	/// <summary>
	/// 使用するキーの設定列挙
	/// </summary>
	public enum KEY
	{
		NONE = 0,
		MIX,							//魔法組み合わせ
		MAGIC,							//魔法放出
		MAGIC_CANSEL,					//選択魔法キャンセル
		RESET,							//リセット
		NUM,
	}
	
	/// <summary>
	/// Current binding per action; only actions present here can be queried, rebound or written
	/// out.
	/// </summary>
	Dictionary<KEY, KeyCode> keys = new Dictionary<KEY, KeyCode>();
	Dictionary<KEY, string> names = new Dictionary<KEY, string>();
	List<KeyCode> keyCodes = new List<KeyCode>();
	
	readonly string fileName = "SaveData/Key";		//設定ファイル名

	/// <summary>
	/// アクセッサ
	/// </summary>
	public KeyCode this[KEY key] 
	{
		get { return keys.ContainsKey(key) ? keys[key] : KeyCode.None; }
		// Setting an action that has no entry is ignored, so the indexer can rebind but never add
		// a binding.
		set { if(keys.ContainsKey(key)) keys[key] = value; }
	}

	/// <summary>
	/// キー設定画面で使用する名称を取得
	/// </summary>
	public string GetKEYName(KEY key)
	{
		string name = string.Empty;
		if (names.ContainsKey(key)) 
		{
			name = names[key];
		}
		return name;
	}

	/// <summary>
	/// いずれかのキーが押されていれば押されたキーのキーコードを返す
	/// </summary>
	public KeyCode GetKeyDown()
	{
		// Scans keyCodes in list order and returns the first one pressed this frame; when none is
		// pressed FirstOrDefault yields default(KeyCode), which is KeyCode.None.
		return keyCodes.FirstOrDefault(x => Input.GetKeyDown(x));
	}
	
	/// <summary>
	/// いずれかのキーが押されていれば設定の列挙型を返す
	/// </summary>
	public KEY GetKEYDown()
	{
		// When no bound key is pressed this returns default(KEY), which is KEY.NONE.
		return keys.Keys.FirstOrDefault(x => Input.GetKeyDown(this[x]));
	}
	
	
	public bool GetKeyDown(KEY key)
	{
		if (keys.ContainsKey(key)) 
		{
			return Input.GetKeyDown(keys[key]);
		}
		return false;
	}
	
	/// <summary>
	/// 設定ファイルを作成
	/// </summary>
	public void WriteTextFile()
	{
		try 
		{
			// Writes one line per binding as action name, tab, KeyCode name, which is the same
			// form ReadText parses; FileMode.Create replaces any earlier file.
			FileInfo fi = new FileInfo (Application.dataPath + "/" + fileName + ".txt");
			StreamWriter sw = new StreamWriter (fi.Open (FileMode.Create, FileAccess.Write), Encoding.UTF8);
			
			foreach (var key in keys)
			{
				sw.WriteLine (key.Key.ToString () + "\t" + key.Value.ToString ());
			}
			
			sw.Close();
			sw.Dispose();
		} 
		catch (IOException e) 
		{
			// The bindings stay in use but are not saved; the error is reported.
			Debug.LogException(e);
		}
	}

	void Awake ()
	{
		SetKeyCodes();

		SetNames();
		
		string text = string.Empty;
		// Any read failure, including a missing file, drops to the built-in bindings below.
		if (LoadTextFile (fileName, ref text)) 
		{
			ReadText(text);
		} 
		else 
		{
			keys.Add(KEY.MAGIC, KeyCode.C);
			keys.Add(KEY.MIX, KeyCode.Z);
			keys.Add(KEY.MAGIC_CANSEL, KeyCode.X);
			keys.Add(KEY.RESET, KeyCode.Escape);
		}
	}

	/// <summary>
	/// 名称を取得
	/// </summary>
	void SetNames()
	{
		names.Clear ();
		// NONE and NUM match no case, so they get no name and GetKEYName returns an empty string
		// for them.
		foreach(KEY key in Enum.GetValues(typeof(KEY)))
		{
			switch (key) 
			{
			case KEY.MIX:
				names.Add(key, "決定・スタート");
				break;
			case KEY.MAGIC:
				names.Add(key, "魔法");
				break;
			case KEY.MAGIC_CANSEL:
				names.Add(key, "キャンセル");
				break;
			case KEY.RESET:
				names.Add(key, "リセット");
				break;
			}
		}
	}

	/// <summary>
	/// ファイル読み込み
	/// </summary>
	bool LoadTextFile(string fileName, ref string text)
	{
		try 
		{
			FileInfo fi = new FileInfo (Application.dataPath + "/" + fileName + ".txt");
			StreamReader sr = new StreamReader (fi.OpenRead (), Encoding.UTF8);
			text = sr.ReadToEnd ();
			sr.Close ();
			return true;
		} 
		catch 
		{
			return false;
		}
	}
	
	void ReadText (string txt)
	{
		keys.Clear ();
		// Splitting on both '\n' and '\r' turns each CRLF into an extra empty entry, which the
		// empty-line check skips.
		string[] lines = txt.Split (new char[]{ '\n', '\r' });
		IEnumerable<KEY> enums = Enum.GetValues (typeof(KEY)).Cast<KEY>();
        foreach (var line in lines) 
		{
			if (line.StartsWith ("#")) 		//コメントアウト
				continue;
			if (line == string.Empty) 		//改行
				continue;
			
			// An empty separator array makes Split break on whitespace, so tabs or spaces between
			// the words both work.
			string[] words = line.Split(new char[]{});
			string key = string.Empty;
			string code = string.Empty;
			int i = 0;
			foreach(var word in words)
			{
				if (word == string.Empty) 
				{
					continue;
				}
				switch (i) 
				{
				case 0:
					key = word;
					break;
				case 1:
					code = word;
					break;
				}
				
				i++;
				// Every two non-empty words form one pair, so a line with four words yields two
				// bindings.
				if(i > 1)
				{
					i = 0;
					// An unknown code name gives KeyCode.None and an unknown action name gives
					// KEY.NONE, and either way the pair is dropped.
					KeyCode parsedCode = keyCodes.FirstOrDefault(x => x.ToString() == code);
					if (parsedCode == KeyCode.None) 
					{
						continue;
					}
					KEY parsedKey = enums.FirstOrDefault(x => x.ToString() == key);
					if (parsedKey == KEY.NONE) 
					{
						continue;
					}
					// A repeated action name makes Dictionary.Add throw, ending the read at that
					// point.
					keys.Add(parsedKey, parsedCode);
				}
			}
        }
		// Actions the file omitted get their built-in binding; NONE and NUM fall through the
		// switch and stay unbound.
		foreach (KEY e in enums) 
		{
			if(!keys.ContainsKey(e))
			{
				switch (e) 
				{
				case KEY.MAGIC:
					keys.Add(e, KeyCode.C);
					break;
				case KEY.MIX:
					keys.Add(e, KeyCode.Z);
					break;
				case KEY.MAGIC_CANSEL:
					keys.Add(e, KeyCode.X);
					break;
				case KEY.RESET:
					keys.Add(e, KeyCode.Escape);
					break;
				}
			}
		}
	}
}
