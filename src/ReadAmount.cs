/*
 * Loads a table of four enemy amounts per string ID and answers lookups by ID. The table comes
 * from a text file under the data folder when readText is set and that file can be read; otherwise
 * it comes from the serialized TextAsset. An unknown ID gets an AMOUNT with 3 in every field.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public class ReadAmount : MonoBehaviour
{
	public struct AMOUNT
	{
		public int enemyHP;
		public int enemySHP;
		public int enemyMP;
		public int enemySMP;

		public AMOUNT(int i)
		{
			enemyHP = 3;
			enemyMP = 3;
			enemySHP = 3;
			enemySMP = 3;
		}
	}

	[SerializeField] bool readText;
	[SerializeField] TextAsset text;

	Dictionary<string, AMOUNT> datas = new Dictionary<string, AMOUNT>();
	
	void Awake()
	{
		if (readText)
        {
			string txt = string.Empty;
			if (LoadTextFile("StageText/enemy", ref txt))
			{
				ReadText(txt);
				return;
			}
		}
		ReadText(text.text);
	}

	public AMOUNT this[string key]
	{
		get
		{
			AMOUNT amount = new AMOUNT(0);
			if (datas.ContainsKey(key)) 
			{
				amount = datas[key];
			}
			return amount;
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

	void ReadText (string txt)
	{
		datas.Clear ();
		string[] lines = txt.Split (new char[]{ '\n', '\r' });
        foreach (string line in lines) 
		{
			if (line.StartsWith ("#")) 		//コメントアウト
				continue;
			if (line == string.Empty) 		//改行
				continue;
			
			string[] words = line.Split(new char[]{});
			string id = string.Empty;
			// The parameterless constructor zeroes every field, but a row is stored only after all
			// four values are read, so these zeros never reach datas.
			AMOUNT amount = new AMOUNT();
			int i = 0;
			foreach (string word in words) 
			{
				if (word == string.Empty) 
				{
					continue;
				}
				
				if (id == string.Empty) 
				{
					// A repeated ID skips the later row, so the first row for an ID wins.
					if (datas.ContainsKey(word))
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
						// A non-number ends the row early, and the row is dropped because only the
						// fourth value triggers the Add.
						break;
					}
				
					// File columns are HP, SHP, MP, SMP; for example, "a 5 8 2 4" gives enemyHP 5,
					// enemySHP 8, enemyMP 2 and enemySMP 4. Words after the fourth number are
					// ignored.
					switch (i) 
					{
					case 0:
						amount.enemyHP = value;
						break;
					case 1:
						amount.enemySHP = value;
						break;
					case 2:
						amount.enemyMP = value;
						break;
					case 3:
						amount.enemySMP = value;
						datas.Add(id, amount);
						break;
					}
					
					i++;
					if(i > 3)
					{
						break;
					}
				}
			}
        } 
	}
}
