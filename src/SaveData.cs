/*
 * Holds loaded save data: explanation entries parsed from a text asset, plus collection entries
 * and per-mode combo counts read through CollectionFile. Start loads both and sets isFirstClear
 * when every combo count is zero. SaveCollectionFile writes collections and combos back, and does
 * nothing until Start has created the file object.
 */
using Collection;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SaveData : MonoBehaviour
{
  //コレクション情報が書かれているファイル
  CollectionFile collectionFile;
  //解説情報が書かれているファイル
  [SerializeField]
  private TextAsset explanationText;

  //解説文
  [HideInInspector]
  public List<Explanation> explanations = new List<Explanation>();
  //解説文
  public struct Explanation {
    public string key;
    public int mode;
    /// <summary>
    /// One name per game mode, sized by DataGlobal.MODE.NUM.
    /// </summary>
    public string[] name;
    public List<string> score;
    public string need;

    //コンストラクタ
    public Explanation(string key) {
      this.key = key;
      this.mode = 0;
      this.name = new string[(int)DataGlobal.MODE.NUM];
      this.score = new List<string>();
      this.need = string.Empty;      
    }
  }

  //コレクションファイルセーブ機能
  public void SaveCollectionFile() {
    if (collectionFile != null) {
      collectionFile.WriteTextFile(collections, combos);
    }
  }

  //コレクション情報
  [HideInInspector]
  public List<CollectionData> collections = new List<CollectionData>();
  [HideInInspector]
  public short[] combos = new short[(int)DataGlobal.MODE.NUM];

  //フラグ
  public bool isFirstClear {get;set;}

  //初期処理
  void Start () {
    explanations = ReadExplanationText();

    //コレクションファイル作成
    collectionFile = new CollectionFile();

    //コレクションファイル読み込み
    short[] _combos;
    collections = collectionFile.ReadTextFile(out _combos);
    combos = _combos;

    //チェック
    isFirstClear = combos.All(x => x == 0);
  }

  //解説文読み込み処理
  List<Explanation> ReadExplanationText() {
    if (explanationText == null) {
      // Returns null rather than an empty list when no text is assigned, and Start stores that
      // null in explanations.
      return null;
    }

    List<Explanation> _explanations = new List<Explanation>();

    //行に分ける
    string[] lines = explanationText.text.Split('\r', '\n');

    //文字の数を数える
    int count = 0;
    Explanation exp = new Explanation();
    // Each record gets its own array and list, because the struct only holds references and reused
    // ones would be shared between entries.
    exp.name = new string[(int)DataGlobal.MODE.NUM];
    exp.score = new List<string>();

    foreach (string line in lines) {
      //コメントアウトは無視する
      if (line.StartsWith("#")) {
        continue;
      }

      //空の行は無視する
      if (line == string.Empty) {
        continue;
      }

      switch (count) {
      case 0: //キー
        exp.key = line;
        break;
      case 1: //ゲームモード
        // int.Parse throws on a mode line that isn't a number, which ends the whole read.
        exp.mode = int.Parse(line);
        break;
      case 2: //ステータス名
        string[] _name = line.Trim().Split();
        // Missing names fall back to the first one: names 'A B' with three modes give A, B, A.
        for (int k = 0; k < exp.name.Length; ++k) {
          if (k < _name.Length) {
            exp.name[k] = _name[k];
          }
          else {
            exp.name[k] = _name[0];
          }
        }
        break;
      case 3: //点数
        string[] _score = line.Split();
        foreach (string score in _score) {
          if (score == string.Empty) {
            continue;
          }

          exp.score.Add(score);
        }
        break;
      case 4: //解禁条件
        // Literal backslash-n sequences become real line breaks.
        exp.need = line.Replace("\\n", "\n");
        _explanations.Add(exp);

        //リセット
        exp = new Explanation();
        exp.score = new List<string>();
        exp.name = new string[(int)DataGlobal.MODE.NUM];

        // Set to -1 so that the increment below brings count back to 0 for the next record's key.
        count = -1;
        break;
      }

      ++count;
    }

    return _explanations;
  }
}
