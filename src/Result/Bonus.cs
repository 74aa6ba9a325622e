/*
 * Defines end-of-stage score bonuses that the Result and Collection controllers collect. Each
 * bonus component registers itself with the scene's `Root` in Start. Subclasses read the finished
 * stage from `Data.player`, `Data.stage` and `Data.levelStage` to decide `isReached`, `score`, a
 * display name and achievement keys. Several subclasses store values such as time, index, turn or
 * count while evaluating `isReached`, and their `score`, `bonusName` and `reachedKeys` use those
 * values, so `isReached` has to be read first.
 */
using UnityEngine;
using System;
using System.Linq;

namespace Result{
	public abstract class Bonus : MonoBehaviour {
		public enum TYPE { NONE, SMALL, LARGE, BOTH }
		
		/// <summary>
		/// A BOTH bonus always matches. Otherwise the bonus type must equal the player type, so in
		/// any mode other than LEVEL only BOTH bonuses match.
		/// </summary>
		public bool isMatchType{
			get{
				bool match = false;
				
				if(type == TYPE.BOTH){ match = true; }
				else{ match = (type == playerTYPE); }
				
				return match;
			}
		}
		protected TYPE playerTYPE{
			get{
				TYPE type = TYPE.NONE;
				
				var mode = Data.player.mode;
				switch(mode){
					case PlayerData.MODE.LEVEL:
					// The last stage of the level counts as LARGE, every earlier stage as SMALL;
					// other modes give NONE.
					if(Data.player.stageNum >= Data.levelStage.length - 1){
						type = TYPE.LARGE;
					}else{
						type = TYPE.SMALL;
					}
					break;
					default:
					break;
				}
				
				return type;
			}
		}
		
		/// <summary>
		/// Registration depends on the loaded scene's name; in any other scene the bonus is not
		/// handed to a controller.
		/// </summary>
		void Start(){
			if(Application.loadedLevelName == "Result"){
				Root root = GameObject.FindGameObjectWithTag("GameController").GetComponent<Root>();
				root.SetBonus(this);
			}
			if(Application.loadedLevelName == "Collection"){
				Collection.Root root = GameObject.FindGameObjectWithTag("GameController").GetComponent<Collection.Root>();
				root.SetBonus(this);
			}
		}
		
		abstract public bool isReached{ get; }
		abstract public TYPE type{ get; }
		abstract public string bonusName{ get; }
		abstract public int score{ get; }
		abstract public string[] allKeys{ get; }
		abstract public string[] reachedKeys{ get; }
	}
	
	public class CameraDontMove : Bonus
	{
		[SerializeField] int[] scores = {500, 1000, 1500};
		[SerializeField] string text = "視点を動かさない";
		[SerializeField] string ReachedKey = "dontmove";
		
		override public string bonusName
		{
			get{ return text; }
		}
		
		override public bool isReached
		{
			get{
				bool isDontMove = false;
				
				// Exactly one recorded camera position means the view never left its starting
				// point.
				int count = Data.player.stages[Data.player.stageNum].cameraPositions.Count;
				isDontMove = (count == 1);
				return isDontMove;
			}
		}
		
		override public int score
		{
			get{
				int score = 0;
				
				// A level name other than these three leaves the score at 0.
				switch(Data.levelStage.levelName){
				case "Easy": score = scores[0]; break;
				case "Normal": score = scores[1]; break;
				case "Hard": score = scores[2]; break;
				}
				
				return score;
			}
		}

		override public TYPE type
		{
			get{ return TYPE.SMALL; }
		}
		override public string[] allKeys
		{
			get{ return new string[]{ReachedKey}; }
		}
		override public string[] reachedKeys
		{
			get{ return new string[]{ReachedKey}; }
		}
	}

	public class CameraMoveAllZ : Bonus
	{
		[SerializeField] int scoreParUnit = 50000;
		[SerializeField] bool isParUnit = true;
		[SerializeField] string text = "敵の周りを1周する";
		[SerializeField] string ReachedKey = "movearound";
		
		override public string bonusName
		{
			get{ return text; }
		}
		
		override public bool isReached
		{
			get{
				bool isMoved = false;
				
				// Counts distinct azimuth values. The camera turns in 45-degree steps, so all 8
				// values mean a full circle was visited.
				int count = Data.player.stages[Data.player.stageNum].cameraPositions.Select(x => x.z).Distinct().Count();
				isMoved = (count == 8);
				
				return isMoved;
			}
		}
		
		override public int score
		{
			get{
				int score = scoreParUnit;
				// Example: puzzleSize 3 gives 50000 × 2 = 100000.
				if(isParUnit){ score *= (Data.stage.puzzleSize - 1); }
				
				return score;
			}
		}
		
		override public TYPE type
		{
			get{ return TYPE.SMALL; }
		}
		override public string[] allKeys
		{
			get{ return new string[]{ReachedKey}; }
		}
		override public string[] reachedKeys
		{
			get{ return new string[]{ReachedKey}; }
		}
	}
	
	public class Clear : Bonus
	{
		[SerializeField] int[] scores = {4000, 8000, 12000, 16000};
		[SerializeField] string[] ReachedKey = {"size2", "size3", "size4", "size5"};
		
		override public string bonusName
		{
			get{
				return "サイズ" + Data.stage.puzzleSize + "をクリア";
			}
		}
		
		override public bool isReached
		{
			get{ return true; }
		}
		
		override public int score
		{
			get{
				// Indexed by puzzleSize-2, so size 2 gives 4000 and key "size2"; sizes above 5
				// fall outside the arrays.
				return scores[Data.stage.puzzleSize - 2];
			}
		}
		
		override public TYPE type
		{
			get{ return TYPE.BOTH; }
		}
		override public string[] allKeys
		{
			get{ return ReachedKey; }
		}
		override public string[] reachedKeys
		{
			get{ return new string[]{ReachedKey[Data.stage.puzzleSize - 2]}; }
		}
	}
	
	public class ClearLate : Bonus
	{
		[SerializeField] int score1 = -2;
		[SerializeField] int[] scores = {-10, -10, -10};
		[SerializeField] bool isParUnit = true;
		[SerializeField] float limit = 1800;
		[SerializeField] string ReachedKey = "toolate";
		
		float time;
		
		override public string bonusName
		{
			get{
				return "タイムペナルティ";
			}
		}
		
		override public bool isReached
		{
			get{
				// Total clear time over all stages is kept in `time` for use by `score`.
				time = Data.player.stages.Select(x => x.clearTime).Sum();
				return time >= limit;
			}
		}

		override public int score
		{
			get{
				int score = 0;

				switch(Data.levelStage.levelName){
				case "Easy": score = scores[0]; break;
				case "Normal": score = scores[1]; break;
				case "Hard": score = scores[2]; break;
				}
				
				// Example: Easy with a time of 1900 gives RoundToInt(-10 × 1900 / 10) × 10 =
				// -19000; adding score1 makes -19002.
				if(isParUnit){ score = Mathf.RoundToInt(score * time / 10) * 10; }
				
				score += score1;
				
				return score;
			}
		}
		
		override public TYPE type
		{
			get{ return TYPE.LARGE; }
		}
		override public string[] allKeys
		{
			get{ return new string[]{ReachedKey}; }
		}
		override public string[] reachedKeys
		{
			get{ return new string[]{ReachedKey}; }
		}
	}
	
	public class ClearLevel : Bonus
	{
		[SerializeField] int[] scores = {3000, 9000, 15000};
		[SerializeField] string[] ReachedKey = {"easy", "normal", "hard"};
		
		override public string bonusName
		{
			get{
				return "難易度" + Data.levelStage.levelName + "をクリア";
			}
		}
		
		override public bool isReached
		{
			get{ return true; }
		}
		
		override public int score
		{
			get{
				// Unknown level names fall back to the Easy score.
				int score = scores[0];
				
				switch(Data.levelStage.levelName){
				case "Easy": score = scores[0]; break;
				case "Normal": score = scores[1]; break;
				case "Hard": score = scores[2]; break;
				}
				
				return score;
			}
		}
		
		override public TYPE type
		{
			get{ return TYPE.LARGE; }
		}
		override public string[] allKeys
		{
			get{ return ReachedKey; }
		}
		override public string[] reachedKeys
		{
			get{ 
				string[] keys = new string[1];
				switch(Data.levelStage.levelName){
				case "Easy": keys[0] = ReachedKey[0]; break;
				case "Normal": keys[0] = ReachedKey[1]; break;
				case "Hard": keys[0] = ReachedKey[2]; break;
				}
				
				return keys;
			}
		}
	}

	public class ClearTime : Bonus
	{
		[SerializeField] float[] limits;
		[SerializeField] int scoreParUnit = 1000;
		[SerializeField] bool isParUnit = true;
		[SerializeField] int delta = 10;
		[SerializeField] string ReachedKey = "time{0}";
		
		float time;
		int index;
		
		override public string bonusName
		{
			get{
				string name = string.Empty;
				
				// The limit is truncated to whole seconds. 45 shows seconds only, 120 shows whole
				// minutes, and 90 shows 1 minute 30 seconds.
				int limit = (int)limits[index];
				if(limit / 60 == 0){
					name = string.Format("{0}秒以内にクリア", limit % 60);
				}else if(limit % 60 == 0) {
					name = string.Format("{0}分以内にクリア", limit / 60);
				}else{
					name = string.Format("{0}分{1}秒以内にクリア", limit / 60, limit % 60);
				}
				return name;
			}
		}
		
		override public bool isReached
		{
			get{
				bool isWithin = false;
				
				// Sorting ascending makes `index` the tightest limit that the stage's clear time
				// satisfies.
				limits = limits.OrderBy(x => x).ToArray();
				time = Data.player.stages[Data.player.stageNum].clearTime;
				for(int i=0;i<limits.Length; i++){
					if(time <= limits[i]){
						isWithin = true;
						index = i;
						break;
					}
				}
				
				return isWithin;
			}
		}

		override public int score
		{
			get{
				int score = 0;

				// The score depends only on the margin below the loosest limit. With limits up to
				// 300, a time of 240.4 and delta 10, the score is 60 × 10 = 600.
				score += Mathf.RoundToInt(limits.Max() - time) * delta;
				
				return score;
			}
		}
		
		override public TYPE type
		{
			get{ return TYPE.BOTH; }
		}
		override public string[] allKeys
		{
			get{
				limits = limits.OrderBy(x => x).ToArray();
				string[] keys = new string[limits.Length];
				for(int i=0;i<keys.Length;i++){ keys[i] = string.Format(ReachedKey, limits[i]); }
				return keys;
			}
		}
		override public string[] reachedKeys
		{
			get{
				var keys = new System.Collections.Generic.List<string>();
				// Returns the key for the reached limit and for every looser one. Limits
				// {60,120,180} with a time of 100 give "time120" and "time180".
				for(int i=index; i<limits.Length; i++){ keys.Add(string.Format(ReachedKey, limits[i])); }
				return keys.ToArray();
			}
		}
	}
	
	public class ClearTurn : Bonus
	{
		[SerializeField] int max = 5;
		[SerializeField] int[] scores = {2500, 4000, 7000};
		[SerializeField] string ReachedKey = "turn{0}";

		int turn;
		
		override public string bonusName
		{
			get{
				string format = "{0}ターンでクリア";
				return string.Format(format, turn);
			}
		}
		
		override public bool isReached
		{
			get{
				// An uncleared stage keeps turn at int.MaxValue, so the check against max fails. A
				// cleared stage counts clearTurn+1 turns.
				turn = int.MaxValue;
				if(Data.player.stages[Data.player.stageNum].isClear){
					turn = Data.player.stages[Data.player.stageNum].clearTurn + 1;
				}
				
				return turn <= max;
			}
		}
		
		override public int score
		{
			get{
				int score = 0;
				
				// Fewer turns score more. With max 5, clearing in 3 turns gives 3 × the level's
				// score.
				score = max - turn + 1;
				switch(Data.levelStage.levelName){
				case "Easy": score *= scores[0]; break;
				case "Normal": score *= scores[1]; break;
				case "Hard": score *= scores[2]; break;
				}
				
				return score;
			}
		}
		
		override public TYPE type
		{
			get{ return TYPE.BOTH; }
		}
		override public string[] allKeys
		{
			get{
				// One key per possible turn count, from "turn1" to "turn{max}".
				string[] keys = new string[max];
				for(int i=0;i<keys.Length;i++){ keys[i] = string.Format(ReachedKey, i+1); }
				return keys;
			}
		}
		override public string[] reachedKeys
		{
			get{
				string[] keys = new string[1];
				keys[0] = string.Format(ReachedKey, turn);
				return keys;
			}
		}
	}

	public class Combo : Bonus
	{
		[SerializeField] int[] scores = {4000, 5000, 7000};
		[SerializeField] string format = "最大コンボ数{0}";
		[SerializeField] int min = 2;
		[SerializeField] string ReachedKey = "combo";

		int count;
		
		override public string bonusName
		{
			get{
				return string.Format(format, count);
			}
		}
		
		override public bool isReached
		{
			get{
				// Flattens every answer of every stage into one sequence, so a combo can run
				// across stages.
				var answers = Data.player.stages.SelectMany(x => x.answers).SelectMany(x => x).ToList();
				count = CalcCombo(answers);
				
				// As a side effect, reading `isReached` reports the combo count to the result
				// controller when one is present.
				var root = GameObject.FindGameObjectWithTag("GameController").GetComponent<Result.Root>();
				if(root != null){ root.SetCombos((short)count); }
				
				return count >= min;
			}
		}

		/// <summary>
		/// Returns the longest run of items that are neither NORMAL nor NONE. NORMAL ends a run. A
		/// NONE ends the run and skips everything up to the next NONE. Example: HP, MP, NORMAL,
		/// LEADER records 2, then 1, so the result is 2. The final Add means the list is never
		/// empty when Max is called.
		/// </summary>
		int CalcCombo(System.Collections.Generic.List<Enemy.TYPE> answers)
		{
			var nums = new System.Collections.Generic.List<int>();
			
			int con = 0;
			bool isSkipping = false;
			foreach(var item in answers){
				if(item == Enemy.TYPE.NONE){
					if(isSkipping){
						isSkipping = false;
						con = 0;
					}else{
						isSkipping = true;
						nums.Add(con);
						con = 0;
					}
				}else{
					if(isSkipping){ continue; }
					if(item == Enemy.TYPE.NORMAL){
						nums.Add(con);
						con = 0;
					}else{
						con++;
					}
				}
			}
			nums.Add(con);
			
			return nums.Max();
		}
		
		override public int score
		{
			get{
				// Each combo step at or above `min` earns one multiple. Count 4 with min 2 gives 3
				// × the level's score.
				int score = count + 1 - min;
				switch(Data.levelStage.levelName){
				case "Easy": score *= scores[0]; break;
				case "Normal": score *= scores[1]; break;
				case "Hard": score *= scores[2]; break;
				}
				return score;
			}
		}
		
		override public TYPE type
		{
			get{ return TYPE.LARGE; }
		}
		override public string[] allKeys
		{
			get{ return new string[]{ReachedKey}; }
		}
		override public string[] reachedKeys
		{
			get{ return new string[]{ReachedKey}; }
		}
	}
	
	public class EnemyAll : Bonus
	{
		[SerializeField] string text = "マトをすべて倒す";
		[SerializeField] Enemy.TYPE[] types = {Enemy.TYPE.NORMAL};
		[SerializeField] int[] scores = {2000, 8000, 10000, 30000};
		[SerializeField] Bonus[] overlaps;
		[SerializeField] string ReachedKey = "{0}all";
		
		bool isChecked = false;
		bool isAchieved = false;

		override public string bonusName
		{
			get{
				return text;
			}
		}
		
		override public bool isReached
		{
			get{
				// The result is computed once per instance and cached. If any overlapping bonus is
				// reached, this one reports false.
				if(isChecked){ return isAchieved; }
				
				if(overlaps.Any(x => x.isReached)){
					isAchieved = false;
					isChecked = true;
					return isAchieved;
				}
				
				isChecked = true;
				
				var stage = Data.player.stages[Data.player.stageNum];
				
				int size = Data.stage.puzzleSize;
				// Expected targets are the shell cubes minus misses. For size 3 that is 27 - 1 =
				// 26, less enemyMissNum.
				int count = size * size * size - (size - 2) * (size - 2) * (size - 2)- Data.stage.enemyMissNum;
				int[] nums = new int[(int)Enemy.TYPE.NUM];
				// Each type's expected count is capped by what remains, in the order
				// Cube.SetBombAndItem places them: LEADER, HP+SHP, MP+SMP; NORMAL gets the rest.
				for(int i=0;i<nums.Length;i++){
					int max = 0;
					switch(i){
					case 0:
						max = count;
						nums[(int)Enemy.TYPE.LEADER] = Mathf.Clamp(Data.stage.bombNum, 0, max);
						break;
					case 1:
						max = count - nums[(int)Enemy.TYPE.LEADER];
						nums[(int)Enemy.TYPE.HP] = Mathf.Clamp(Data.stage.enemyHpNum + Data.stage.enemySHpNum, 0, max);
						break;
					case 2:
						max = count - nums[(int)Enemy.TYPE.LEADER];
						max -= nums[(int)Enemy.TYPE.HP];
						nums[(int)Enemy.TYPE.MP] = Mathf.Clamp(Data.stage.enemyMpNum + Data.stage.enemySMpNum, 0, max);
						break;
					case 3:
						max = count - nums[(int)Enemy.TYPE.LEADER];
						max -= nums[(int)Enemy.TYPE.MP];
						max -= nums[(int)Enemy.TYPE.HP];
						nums[(int)Enemy.TYPE.NORMAL] = Mathf.Clamp(max, 0, max);
						break;
					}
				}
				var checks = types.Where(x => x != Enemy.TYPE.NONE && x != Enemy.TYPE.NUM).Distinct();
				
				// Every checked type must appear in breakBlocks with exactly its expected count;
				// if it is absent, the bonus is not reached.
				int matchCount = checks.Count(x => stage.breakBlocks.ContainsKey(x) && stage.breakBlocks[x] == nums[(int)x]);
				isAchieved = (matchCount == checks.Count());
				return isAchieved;
			}
		}

		override public int score
		{
			get{
				int score = 0;
				
				switch(Data.levelStage.levelName){
				case "Easy": score = scores[0]; break;
				case "Normal": score = scores[1]; break;
				case "Hard": score = scores[2]; break;
				}

				return score;
			}
		}

		override public TYPE type
		{
			get{ return TYPE.BOTH; }
		}
		override public string[] allKeys
		{
			get{
				string key = string.Empty;
				// Each type adds one letter to the key. The default types {NORMAL} give "tall";
				// other types add nothing.
				foreach(var type in types){
					switch(type){
					case Enemy.TYPE.LEADER: key += "l"; break;
					case Enemy.TYPE.HP: key += "k"; break;
					case Enemy.TYPE.MP: key += "n"; break;
					case Enemy.TYPE.NORMAL: key += "t"; break;
					}
				}
				
				return new string[]{string.Format(ReachedKey, key)};
			}
		}
		override public string[] reachedKeys
		{
			get{ return allKeys; }
		}
	}
	
	public class EnemyChain : Bonus
	{
		[SerializeField] Enemy.TYPE[] chains = {Enemy.TYPE.HP, Enemy.TYPE.NORMAL, Enemy.TYPE.MP};
		[SerializeField] int[] scores = {10000, 20000, 30000};
		[SerializeField] string text = "キママなプレイ";
		[SerializeField] string ReachedKey = "{0}chain";
		
		override public string bonusName
		{
			get{
				return text;
			}
		}

		override public bool isReached
		{
			get{
				bool isChained = false;
				
				string strE = string.Empty;
				// The chain becomes a comma-prefixed list of the types' integer values, so it can
				// be found inside each answer's list with a substring search.
				foreach(var type in chains){ strE += "," + ((int)type).ToString(); }

				foreach(var answer in Data.player.stages[Data.player.stageNum].answers){
					string strA = string.Empty;
					bool isSkipping = false;
					// A NONE is written out and starts skipping. Items up to the next NONE are
					// left out, and that closing NONE is left out too.
					foreach(var item in answer){
						if(!isSkipping){ strA += "," + ((int)item).ToString(); }
						if(item == Enemy.TYPE.NONE){ isSkipping = !isSkipping; }
					}
					
					// The types in `chains` must appear consecutively and in order within one
					// answer.
					if(strA.IndexOf(strE) >= 0){
						isChained = true;
						break;
					}
				}
				
				return isChained;
			}
		}

		override public int score
		{
			get{
				int score = 0;
				
				switch(Data.levelStage.levelName){
				case "Easy": score = scores[0]; break;
				case "Normal": score = scores[1]; break;
				case "Hard": score = scores[2]; break;
				}

				return score;
			}
		}

		override public TYPE type
		{
			get{ return TYPE.BOTH; }
		}
		override public string[] allKeys
		{
			get{
				string key = string.Empty;
				foreach(var type in chains){
					switch(type){
					case Enemy.TYPE.LEADER: key += "l"; break;
					case Enemy.TYPE.HP: key += "k"; break;
					case Enemy.TYPE.MP: key += "n"; break;
					case Enemy.TYPE.NORMAL: key += "t"; break;
					}
				}
				
				return new string[]{string.Format(ReachedKey, key)};
			}
		}
		override public string[] reachedKeys
		{
			get{ return allKeys; }
		}
	}
	
	public class EnemyCounts : Bonus
	{
		[SerializeField] int Score = 100;
		[SerializeField] Enemy.TYPE Type = Enemy.TYPE.NORMAL;
		[SerializeField] string format = "マトを{0}体倒した";
		[SerializeField] string ReachedKey = "{0}breaks";

		int count;
		
		override public string bonusName
		{
			get{
				return string.Format(format, count);
			}
		}

		override public bool isReached
		{
			get{
				var stage = Data.player.stages[Data.player.stageNum];
				count = 0;
				// A type missing from breakBlocks counts as 0, so the bonus is not reached.
				if(stage.breakBlocks.ContainsKey(Type)){ count = stage.breakBlocks[Type]; }
				return count > 0;
			}
		}
		
		override public int score
		{
			get{
				// Example: 12 breaks at 100 each gives 1200.
				return Score * count;
			}
		}

		override public TYPE type
		{
			get{ return TYPE.BOTH; }
		}
		override public string[] allKeys
		{
			get{
				string key = string.Empty;
				switch(Type){
				case Enemy.TYPE.LEADER: key += "l"; break;
				case Enemy.TYPE.HP: key += "k"; break;
				case Enemy.TYPE.MP: key += "n"; break;
				case Enemy.TYPE.NORMAL: key += "t"; break;
				}
				return new string[]{string.Format(ReachedKey, key)};
			}
		}
		override public string[] reachedKeys
		{
			get{ return allKeys; }
		}
	}
}
