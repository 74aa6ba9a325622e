/*
 * Parses a text asset into groups of stage IDs, one group per line with the IDs separated by
 * whitespace. Lines starting with # and empty lines are skipped. Both the indexer and length parse
 * on first access.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Endless {
  public class StageGroupData : MonoBehaviour
  {
    [SerializeField]
    private TextAsset stageGroupText;
    List<List<string>> data = new List<List<string>>();

    public List<string> this[int index] {
      get {
        // Parsing is lazy. A text that yields no groups is parsed again on every access, and
        // indexing it then throws.
        if (data.Count == 0) {
          ReadText(stageGroupText.text);
        }
        return data[index];
      }
    }

    public int length {
      get {
        if (data.Count == 0) {
          ReadText(stageGroupText.text);
        }
        return data.Count;
      }
    }

    public void ReadText(string text) {
      //行の分割
      string[] lines = text.Split(new char[] { '\n', '\r' });

      data.Clear();

      foreach (string line in lines) {
        //コメントアウトは除外
        if (line.StartsWith("#")) {
          continue;
        }

        //空のデータは除外
        if (line == string.Empty) {
          continue;
        }

        // Split with no arguments breaks on any whitespace. Runs of spaces produce empty pieces,
        // which are dropped below.
        string[] ids = line.Split();
        List<string> group = new List<string>();
        foreach (string id in ids) {
          if (id == string.Empty) {
            continue;
          }
          group.Add(id);
        }
        data.Add(group);
      }
    }
  }
}
