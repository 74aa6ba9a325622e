/*
 * Holds the player's run state. This is made of base stats per status ID read from a text table,
 * hp and mp clamped to those stats, per-turn values, and a list of per-stage play records.
 * GameReset starts a run: it loads the stat table, clears the records, increments gameID, and then
 * calls StageReset. StageReset calls TurnReset and appends a fresh record. TurnReset clears
 * per-turn values, files the current answer into the active record, and destroys Mark-tagged
 * objects and the objects under the LineHint object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class PlayerData : MonoBehaviour
{
	/// <summary>
	/// プレイ状態
	/// </summary>
	public enum MODE
	{
		NONE = -1,
		LEVEL,			//レベルモード
		ENDLESS,		//エンドレスモード
		NUM,
	}

	[SerializeField] bool readText;
	[SerializeField] TextAsset text;

	 public MODE mode { get; set;}
	
	/// <summary>
	/// Starts at int.MinValue, so the first GameReset makes it int.MinValue + 1.
	/// </summary>
	private int _gameID = int.MinValue;
	/// <summary>
	/// リセットされる度に変化するID
	/// </summary>
	public int gameID { get { return _gameID; } }
	/// <summary>
	/// Selects the row of datas used for HP, MP, AP and MagicHP; an ID with no row falls back to
	/// the STATUS defaults.
	/// </summary>
	string statusID = string.Empty;
	
	[HideInInspector] public List<Item> items = new List<Item>();
	private int _hp, _mp;								//スタックステータス

	[HideInInspector] public int speed_rank;			//ターン毎スピードショーとナンバー
	[HideInInspector] public int answerNum;				//被ダメージ率
	[HideInInspector] public int mixRateRank;			//命中精度
	
	private int _time_mix;
	[HideInInspector] public int score;					//アウストウィッチステージ内スコア
	[HideInInspector] public float timer;				//プレイ時間

	public int time_mix
	{
		get { return _time_mix; }
		set 
		{
			if(stageNum >= 0)
			{
				// While a stage is active the cap is the stage mix time minus 5; for example,
				// timeOfMix 30 limits this to 0..25. Before the first stage (stageNum -1) the cap
				// is 10, and Data.stage is not touched.
				_time_mix = Mathf.Clamp(value, 0, Data.stage.timeOfMix - 5);
			}
			else
			{
				_time_mix = Mathf.Clamp(value, 0, 10);
			}
		}
	}

	public bool isNoDamage { get; set; }
		

	//ゲームプレイ記録
	[HideInInspector] public int stageNum = -1;
	public List<StagePlayerData> stages = new List<StagePlayerData>();

	public class StagePlayerData
	{
		public int miss;											//解答ミス回数
		public Dictionary<Item, int> useItems = new Dictionary<Item, int>();		//使用アイテムとその使用数

		public Dictionary<Enemy.TYPE, int> breakBlocks = new Dictionary<Enemy.TYPE, int>();
		//破壊したパズルパーツブロック数

		public bool isClear;										//クリアしたか
		public int score;											//得点
		public int clearTurn;										//クリアまでにかかったターン数
		public float clearTime;										//クリアまでにかかった時間

		public List<List<Enemy.TYPE>> answers = new  List<List<Enemy.TYPE>>();
		public List<Enemy.TYPE> answer = new  List<Enemy.TYPE>();

		public List<Vector3> cameraPositions = new List<Vector3>();

		//何の魔法をどのように入手したか記録

		public List<Item> items = new List<Item>();

		public void Reset()
		{
			useItems.Clear();
			breakBlocks.Clear();
			items.Clear();
			answer.Clear();
			answers.Clear();
			cameraPositions.Clear();
			miss = 0;
			score = 0;
			clearTurn = 0;
			clearTime = 0;
			isClear = false;
		}

		public void AddAnswers()
		{
			// The filled list is stored and then replaced rather than cleared, so each stored turn
			// keeps its own entries.
			answers.Add(answer);
			answer = new List<Enemy.TYPE>();
		}
	}

	private struct STATUS
	{
		public int HP;
		public int MP;
		public int AP;
		public int MagicHP;
		public STATUS(int i)
		{
			HP = 10;
			MP = 30;
			AP = 3;
			MagicHP = 5;
		}
	}

	Dictionary<string, STATUS> datas = new Dictionary<string, STATUS>();

	STATUS status
	{
		get
		{
			// The int argument is ignored; an unknown ID yields HP 10, MP 30, AP 3 and MagicHP 5.
			STATUS status = new STATUS(0);
			if (datas.ContainsKey(statusID)) 
			{
				status = datas[statusID];
			}
			return status;
		}
	}

	public int HP { get { return status.HP; } }
	public int MP { get { return status.MP; } }
	public int AP { get { return status.AP; } }
	public int MagicHP { get { return status.MagicHP; } }

	public int hp
	{
		get { return _hp; }
		// Clamped to the current HP; for example, with HP 10, setting 12 stores 10 and setting -3
		// stores 0.
		set { _hp = Mathf.Clamp(value, 0, HP); }
	}

	public int mp
	{
		get { return _mp; }
		set { _mp = Mathf.Clamp(value, 0, MP); }
	}

	public void SetID(Item item)
	{
		items.Add(item);
	}

	/// <summary>
	/// パズルを解いたらリセットする
	/// </summary>
	public void TurnReset()
	{
		time_mix = 0;											//制限時間初期化
		speed_rank = 0;											//スピード初期化
		answerNum = 0;											//ターンごとダメージ初期化
		mixRateRank = 0;
		isNoDamage = false;
		
		
		// During GameReset's first StageReset, stageNum is still -1, so no answer is filed.
		if(stageNum >= 0 && stageNum < stages.Count)
		{
			stages[stageNum].AddAnswers();
		}
		
		GameObject[] go = GameObject.FindGameObjectsWithTag("Mark");
		foreach (var o in go)
		{
			Destroy(o.gameObject);
		}
		GameObject line = GameObject.FindGameObjectWithTag("LineHint");
		if(line != null)
		{
			// GetComponentsInChildren includes the LineHint object itself, so the tag test keeps
			// that object and destroys everything else under it that lacks the tag.
			Transform[] trans = line.GetComponentsInChildren<Transform>();
			foreach (var t in trans) 
			{
				if(t.tag != "LineHint")
				{
					Destroy(t.gameObject);								//ヒント画像初期化
				}
			}
		}
	}

	/// <summary>
	/// ステージを切り替えたらリセットする
	/// </summary>
	public void StageReset()
	{
		TurnReset();
		
		// Incrementing before the Add keeps stageNum indexing the record just added; the first
		// call after GameReset moves it from -1 to 0.
		stageNum ++;
        stages.Add(new StagePlayerData());
		stages[stageNum].Reset();
	}
	
	/// <summary>
	/// データを新規でゲーム開始する
	/// </summary>
	public void GameReset()
	{
		GameReset(string.Empty);
	}

	public void GameReset(string statusID)
	{
		// The file is tried only until it has loaded once; until then the serialized TextAsset is
		// parsed again on every GameReset.
		if (!load)
        {
			if (this.readText)
            {
				string txt = string.Empty;
				if (LoadTextFile("StageText/status", ref txt))
				{
					ReadText(txt);
					load = true;
				}
			}
		}
		if (!load)
        {
			ReadText(text.text);
		}
		timer = 0;
		score = 0;
		stageNum = -1;
		stages.Clear();
		this.statusID = statusID;
		// This must follow the statusID assignment so that hp and mp are filled from the newly
		// selected row.
		hp = HP;												//ステータスリセット
		mp = MP;												//ステータスリセット
		_gameID ++;												//ゲームID
		StageReset();
	}

	bool load = false;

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
			
			// Each row is "id HP MP AP MagicHP", separated by whitespace; for example, "a 8 20 2
			// 4" stores datas["a"] = {8, 20, 2, 4}.
			string[] words = line.Split(new char[]{});
			string id = string.Empty;
			STATUS status = new STATUS(0);
			int i = 0;
			foreach (string word in words) 
			{
				if (word == string.Empty) 
				{
					continue;
				}
				
				if (id == string.Empty)
				{
					if (datas.ContainsKey(word))
					{
						// A repeated ID skips the whole later row, so the first row for an ID
						// wins.
						break;
					}
					id = word;
				}
				else
				{
					int value = 0;
				
					// A non-number ends the row before it reaches the fourth value, so the row is
					// dropped; a row is stored only when MagicHP is read, and any words after it
					// are ignored.
					if ( !int.TryParse(word, out value) ) 
					{
						break;
					}
				
					switch (i) 
					{
					case 0:
						status.HP = value;
						break;
					case 1:
						status.MP = value;
						break;
					case 2:
						status.AP = value;
						break;
					case 3:
						status.MagicHP = value;
						datas.Add(id, status);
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
