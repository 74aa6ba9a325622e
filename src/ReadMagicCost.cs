/*
 * Loads magic costs as name and number pairs and answers lookups by name, returning 1 for a name
 * it does not know. The table comes from a text file under the data folder when readText is set
 * and that file can be read; otherwise it comes from the serialized TextAsset.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public class ReadMagicCost : MonoBehaviour
{
	[SerializeField] bool readText;
	[SerializeField] TextAsset text;

	Dictionary<string, int> costs = new Dictionary<string, int>();
	
	void Awake()
	{
		if (readText)
        {
			string txt = string.Empty;
			if (LoadTextFile("StageText/magic", ref txt))
			{
				ReadText(txt);
				return;
			}
		}
		ReadText(text.text);
	}

	public int this[string key]
	{
		get 
		{ 
			int cost = 1;
			if (costs.ContainsKey(key)) 
			{
				cost = costs[key];
			}
			return cost; 
		}
	}

	/// <summary>
	/// Counts only the rows that parsed, not the lines in the source.
	/// </summary>
	public int length
	{
		get { return costs.Count; }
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

	void ReadText (string txt)
	{
		costs.Clear ();
		string[] lines = txt.Split (new char[]{ '\n', '\r' });
		
        foreach (string line in lines) 
		{
			if (line.StartsWith ("#")) 		//コメントアウト
				continue;
			if (line == string.Empty) 		//改行
				continue;
			
			string[] words = line.Split(new char[]{});
			string id = string.Empty;
			foreach (string word in words) 
			{
				if (word == string.Empty) 
				{
					continue;
				}
				
				// Each line's first word is the name and its second word the cost; for example, "a
				// 3" stores 3 under "a". Later words are ignored, and a repeated name keeps its
				// first cost.
				if (id == string.Empty) 
				{
					if (costs.ContainsKey(word))
					{
						break;
					}
					id = word;
				}
				else
				{
					int value = 0;
				
					if ( !int.TryParse(word, out value) ) 
					{
						// A non-integer second word drops the line, so lookups of that name fall
						// back to 1.
						break;
					}
				
					costs.Add(id, value);
					break;
				}
			}
        } 
	}
}
