/*
 * Loads story entries, each a title, a sprite and body text, from a text asset and groups them
 * into chapters whose sizes come from counts. Lookups by chapter and entry, or by flat index,
 * parse on first use and return an empty StoryInfo when the index is out of range. Start decides
 * which chapters can be shown from how many combo counts are positive.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoryInfo {
  public string title { get; private set; }
  public Sprite figure { get; private set; }
  public string text { get; private set; }

  public StoryInfo() {
    title = string.Empty;
    figure = null;
    text = string.Empty;
  }

  public StoryInfo(string title, string figureKey, string txt) {
    this.title = title;
    // Resources.Load returns null when no sprite exists under that key.
    this.figure = Resources.Load<Sprite>(figureKey);
    this.text = txt;
  }
}

public class StoryData : MonoBehaviour
{
  //ストーリー情報が入ったテキスト
  [SerializeField]
  private TextAsset storyInfoText;
  private List<List<StoryInfo>> storyInfo = new List<List<StoryInfo>>();

  //各章の数
  [SerializeField]
  private int[] counts = new int[] { 1, 1, 1, 1 };

  //ストーリーを見たかどうか
  public bool[] isDisplayed = new bool[4];

  //インデクサ
  public int GetCount(int story) {
    // A chapter number outside counts returns -1 instead of throwing.
    try {
      return counts[story];
    }
    catch {
      return -1;
    }
  }
  public StoryInfo GetStoryInfo(int i, int j) {
    if (storyInfo.Count == 0) {
      ReadText();
    }

    StoryInfo info = null;
    try {
      info = storyInfo[i][j];
    }
    catch {
      info = new StoryInfo();
    }
    return info;
  }
  public StoryInfo GetStoryInfo(int i) {
    if (storyInfo.Count == 0) {
      ReadText();
    }

    StoryInfo info = null;
    try {
      // Flattens the chapters in order: with counts 1, 1, 1, 1, index 2 is the third chapter's
      // only entry.
      info = storyInfo.SelectMany(x => x).ElementAt(i);
    }
    catch {
      info = new StoryInfo();
    }
    return info;
  }

  //長さ
  public int Length {
    get {
      if (storyInfo.Count == 0) {
        ReadText();
      }

      return storyInfo.SelectMany(x => x).Count();
    }
  }

  //初期処理
  void Start() {
    //クリアした箇所は見ることが出来るようにする
    int clearCount = Data.save.combos.Count(x => x > 0);
    // Exactly three cleared modes unlock all four flags. Any other number unlocks the first
    // clearCount chapters.
    if (clearCount != 3 /*第４章はまだない*/) {
      for (int i = 0; i < clearCount; ++i) {
        isDisplayed[i] = true;
      }
    }
    else {
      //全部見れるようにする
      for (int i = 0; i < isDisplayed.Length; ++i) {
        isDisplayed[i] = true;
      }
    }
  }

  //テキスト読み込み
  void ReadText() {
    if (storyInfoText == null) {
      // Falls back to a 'story' resource. Without one, storyInfo stays empty and every lookup
      // returns an empty entry.
      storyInfoText = Resources.Load<TextAsset>("story");
      if (storyInfoText == null) {
        return;
      }
    }

    //テキストを行に分ける
    string[] lines = storyInfoText.text.Split('\r', '\n');

    //数を数える
    int count = 0;
    //タイトル
    string title = string.Empty;
    //画像
    string imagePath = string.Empty;
    //テキスト
    string text_ = string.Empty;

    //1つのストーリー
    var storyInfo_ = new List<StoryInfo>();
    int index_ = 0;

    //テキスト解析をして構造化する
    foreach (string line in lines) {
      //コメントアウトは無視する
      if (line.StartsWith("#")) {
        continue;
      }

      //空の行は無視する
      if (line == string.Empty) {
        continue;
      }

      //後処理
      if (line.StartsWith("!")) {
        // A '!' line closes the previous entry if all three parts are set. The same line is then
        // read as the new title, without its '!'.
        if (title != string.Empty && imagePath != string.Empty && text_ != string.Empty) {
          storyInfo_.Add(new StoryInfo(title, imagePath, text_));

          //データが入っていたら
          if (index_ < counts.Length && storyInfo_.Count == counts[index_]) {
            storyInfo.Add(storyInfo_);
            storyInfo_ = new List<StoryInfo>();
            ++index_;
          }
        }
        //初期化
        count = 0;
        title = string.Empty;
        imagePath = string.Empty;
        text_ = string.Empty;
      }

      switch (count) {
      case 0:
        title = line.Substring(1);
        ++count;
        break;
      case 1:
        imagePath = line;
        ++count;
        break;
      case 2:
        // Every body line gets a trailing newline, and literal backslash-n becomes a line break.
        text_ = text_ + line.Replace("\\n", "\n") + '\n';
        break;
      }
    }

    // The last entry has no closing '!' line, so it is added here without checking that its parts
    // are set.
    storyInfo_.Add(new StoryInfo(title, imagePath, text_));

    if (index_ < counts.Length && storyInfo_.Count == counts[index_]) {
      storyInfo.Add(storyInfo_);
    }
  }
}
