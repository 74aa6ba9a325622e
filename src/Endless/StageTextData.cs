/*
 * Reads a stage table from a text asset and builds a randomly rolled STAGE for each ID. Each data
 * line holds a key, a status ID, 18 numbers in min/max pairs and then a mix ID. The parser keeps
 * the minima and the maxima in two dictionaries under the same key. The indexer parses lazily and
 * draws each count uniformly between its min and max, both included. Damage is passed on as a
 * min/max pair rather than rolled here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Endless {
  public class StageTextData : MonoBehaviour
  {
    [SerializeField]
    private TextAsset stageText;
    /// <summary>
    /// Both dictionaries always get the same keys, because an entry is added to both only when its
    /// line reaches the mix ID column.
    /// </summary>
    Dictionary<string, STAGE_DATA> minDatas = new Dictionary<string, STAGE_DATA>();
    Dictionary<string, STAGE_DATA> maxDatas = new Dictionary<string, STAGE_DATA>();

    public STAGE this[string id] {
      get {
        if (minDatas.Count == 0) {
          ReadStageText(stageText.text);
        }

        //IDの確認
        if (!minDatas.ContainsKey(id)) {
          // Unknown IDs give a default STAGE: zero counts and null strings. Stage.SetSTAGE then
          // clamps those zeros into its ranges.
          return new STAGE();
        }

        //ステージデータを取得する
        STAGE_DATA minData = minDatas[id];
        STAGE_DATA maxData = maxDatas[id];

        //代入する値
        int puzzleSize = UnityEngine.Random.Range(minData.puzzleSize, maxData.puzzleSize + 1);
        int speed = UnityEngine.Random.Range(minData.rotSpeedRank, maxData.rotSpeedRank + 1);
        int bomb = UnityEngine.Random.Range(minData.bombNum, maxData.bombNum + 1);
        int hp_num = UnityEngine.Random.Range(minData.enemyHpNum, maxData.enemyHpNum + 1);
        int shp_num = UnityEngine.Random.Range(minData.enemySHpNum, maxData.enemySHpNum + 1);
        int mp_num = UnityEngine.Random.Range(minData.enemyMpNum, maxData.enemyMpNum + 1);
        int smp_num = UnityEngine.Random.Range(minData.enemySMpNum, maxData.enemySMpNum + 1);
        int miss = UnityEngine.Random.Range(minData.missNum, maxData.missNum + 1);
        // The mix ID is stored the same in both records, so the min record is enough.
        string mixID = minData.mixID;

        return new STAGE(
          minData.statusID,
          puzzleSize,
          speed,
          minData.damage,
          maxData.damage,
          bomb,
          hp_num,
          shp_num,
          mp_num,
          smp_num,
          miss,
          mixID
          );
      }
    }
    
    public void ReadStageText(string txt) {
      //行の分割
      string[] lines = txt.Split(new char[] { '\n', '\r' });

      minDatas.Clear();
      maxDatas.Clear();

      //行毎の分別
      foreach (string line in lines) {
        //コメントアウトは除外
        if (line.StartsWith("#")) {
          continue;
        }

        //空のデータは除外
        if (line == string.Empty) {
          continue;
        }

        // Empty pieces from repeated spaces are skipped below and don't advance optionCount.
        string[] options = line.Split();
        STAGE_DATA minData = new STAGE_DATA();
        STAGE_DATA maxData = new STAGE_DATA();

        //カウンタ
        int optionCount = 0;

        string key = string.Empty;
        string statusID = string.Empty;

        //オプション毎の分別
        foreach (string option in options) {
          //空のデータは除外
          if (option == string.Empty) {
            continue;
          }

          //キー、ステータス名、オプションの順に変数が入っていく
          //キー
          if (key == string.Empty) {
            key = option;

            //同じキーの入力を拒否する
            if (minDatas.ContainsKey(key)) {
              break;
            }
          }
          //ステータス名
          else if (statusID == string.Empty) {
            statusID = option;

            minData.statusID = option;
            maxData.statusID = option;
          }
          //オプション
          else {
            //不明な文字は0
            int num = 0;
            // A value that isn't a number leaves num at 0 because the parse exception is
            // swallowed. Column 18 is not parsed since it holds text.
            try {
              //ミックス名はここでは処理しない
              if (optionCount != 18) {
                num = int.Parse(option);
              }
            }
            catch {}

            // Example: for a line starting 'A s 3 4', column 0 puts 3 into minData.puzzleSize and
            // column 1 puts 4 into maxData.puzzleSize.
            switch (optionCount) {
            case 0: //パズルのサイズ
              minData.puzzleSize = num;
              break;
            case 2: //攻撃力
              minData.damage = num;
              break;
            case 4: //回転速度
              minData.rotSpeedRank = num;
              break;
            case 6: //爆弾の数
              minData.bombNum = num;
              break;
            case 8: //味方キャラ
              minData.enemyMpNum = num;
              break;
            case 10: //味方キャラ（捕獲可能、体力３）
              minData.enemySMpNum = num;
              break;
            case 12: //敵キャラ
              minData.enemyHpNum = num;
              break;
            case 14: //敵キャラ（捕獲可能、体力３）
              minData.enemySHpNum = num;
              break;
            case 16: //敵キャラ同士が積み重なることができる許容数
              minData.missNum = num;
              break;
              
            case 1: //パズルのサイズ
              maxData.puzzleSize = num;
              break;
            case 3: //攻撃力
              maxData.damage = num;
              break;
            case 5: //回転速度
              maxData.rotSpeedRank = num;
              break;
            case 7: //爆弾の数
              maxData.bombNum = num;
              break;
            case 9: //味方キャラ
              maxData.enemyMpNum = num;
              break;
            case 11: //味方キャラ（捕獲可能、体力３）
              maxData.enemySMpNum = num;
              break;
            case 13: //敵キャラ
              maxData.enemyHpNum = num;
              break;
            case 15: //敵キャラ（捕獲可能、体力３）
              maxData.enemySHpNum = num;
              break;
            case 17: //敵キャラ同士が積み重なることができる許容数
              maxData.missNum = num;
              break;
            case 18: //ミックスID
              minData.mixID = option;
              maxData.mixID = option;

              // Storing happens only here, so a line with fewer than 19 option columns is dropped.
              // Columns after 18 match no case and are ignored.
              minDatas.Add(key, minData);
              maxDatas.Add(key, maxData);
              break;
            }
            ++optionCount;
          }
        }
      }
    }
    /// <summary>
    /// The record parsed from one line. One copy holds the minima and another the maxima; statusID
    /// and mixID are copied into both.
    /// </summary>
    struct STAGE_DATA {
      public string statusID { get; set; }
      public int puzzleSize { get; set; }
      public int damage { get; set; }
      public int rotSpeedRank { get; set; }
      public int bombNum { get; set; }
      public int enemyHpNum { get; set; }
      public int enemySHpNum { get; set; }
      public int enemyMpNum { get; set; }
      public int enemySMpNum { get; set; }
      public int missNum { get; set; }
      public string mixID { get; set; }
    }
  }
}
