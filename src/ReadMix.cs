/*
 * Loads mix entries for a key the first time that key is requested and caches them, so later
 * requests for the key skip loading. Sources are tried in order: a file under StageText in the
 * data folder (only when constructed with readOutFile true), then a Resources TextAsset with the
 * key's name, then an empty table. Each non-comment line becomes one MixData holding two values
 * clamped to 0..1 and a list of integer lines.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;
using System.Globalization;

public class ReadMix
{
	public struct MixData
	{
		public float mode;
		public float leader;
		public List<List<int>> lines;
	}

	readonly bool readText;
	Dictionary<string, List<MixData>> data = new Dictionary<string, List<MixData>>();

	public ReadMix(bool readOutFile)
	{
		readText = readOutFile;
	}
	
	void SetText(string ID)
	{
		if (readText) 
		{
			string txt = string.Empty;
			if (LoadTextFile("StageText/" + ID, ref txt)) 
			{
				ReadText(ID, txt);
				return;
			}
		}
		// Falls back to a Resources asset named after the key; if that is also missing, an empty
		// table is cached for the key.
		TextAsset ta = Resources.Load<TextAsset>(ID);
		if (ta != null) 
		{
			ReadText(ID, ta.text);
		}
		else
		{
			ReadText(ID, string.Empty);
		}
	}
	
	/// <summary>
	/// 組み合わせた魔法（変更後）を取得
	/// </summary>
	/// <param name="key">組み合わせたパズルピース番号</param>
	public List<MixData> this[string key]
	{
		get 
		{ 
			if(data.ContainsKey(key))
			{
				return data[key];
			}
			SetText(key);
			// SetText always ends in ReadText, which adds the key, so this lookup finds it even
			// when no source existed.
			return data[key];
		}
	}

	bool LoadTextFile(string fileName, ref string text)
	{
		bool loaded = false;
		try 
		{
			FileInfo fi = new FileInfo (Application.dataPath + "/" + fileName + ".txt");
			StreamReader sr = new StreamReader (fi.OpenRead (), Encoding.UTF8);
			text = sr.ReadToEnd ();
			sr.Close ();
			loaded = true;
		} 
		catch 
		{
			loaded = false;
		}
		return loaded;
	}

	void ReadText (string ID, string txt)
	{
		string[] lines = txt.Split (new char[]{ '\n', '\r' });
		List<MixData> componentsList = new List<MixData> ();
		foreach(string line in lines) 
		{
			if (line.StartsWith ("#")) 		//コメントアウト
				continue;
			if (line == string.Empty) 		//改行
				continue;
			// Commas split a line into groups and whitespace splits each group into tokens. For
			// example, "0.5, 1, 0 1 2, 3 4" gives mode 0.5, leader 1 and lines [[0,1,2],[3,4]].
			string[] arr = line.Split (new char[]{ ',' });
			float? mode = null;
			float? leader = null;
			List<List<int>> list = new List<List<int>> ();
			foreach (string cl in arr) 
			{
				if (cl == string.Empty) 
				{
					continue;
				}
				string[] curComponentLine = cl.Split(new char[]{});
				List<int> way = new List<int> ();
				foreach(string cc in curComponentLine)
				{
					if(cc == string.Empty)
					{
						continue;
					}
					float d;
					// Float parsing also accepts integers, so the first number on the line becomes
					// mode and the next becomes leader. The break then drops the rest of that
					// group, so those tokens never enter a line.
					if (!mode.HasValue && float.TryParse(cc, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					{
						mode = Mathf.Clamp01(d);
						break;
					}
					
					if (!leader.HasValue && float.TryParse(cc, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					{
						leader = Mathf.Clamp01(d);
						break;
					}

					int i;
					if (int.TryParse(cc, out i))
					{
						way.Add(i);	//ラインの方向修得
					}
				}
				// Groups that produced no integers, such as the mode and leader groups, add no
				// line.
				if(way.Count != 0)
				{
					list.Add (way);  	//ライン修得
				}
			}
			MixData temp;
			temp = new MixData ();
			// Every non-comment line must supply both leading numbers; otherwise mode or leader
			// stays null and .Value throws InvalidOperationException.
			temp.mode = mode.Value;
			temp.leader = leader.Value;
			temp.lines = list;
			componentsList.Add (temp);
		}
		data.Add (ID, componentsList);
	}
}
