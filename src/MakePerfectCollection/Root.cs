/*
 * Start parses the text asset into Explanation records, replaces Data.save.collections with one
 * CollectionData per record built from its key and mode, and writes the collection file. When no
 * asset is assigned, nothing is changed or saved.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Collection;

namespace MakePerfectCollection
{
    /// <summary>
    /// Reads explanation entries from a text asset, five lines per entry, and saves every one of
    /// them as earned in each of its modes.
    /// </summary>
    public class Root : MonoBehaviour
    {
        [SerializeField]
        private TextAsset explanationText;

        void Start()
        {
            var list = ReadExplanationText();
            if (list == null)
            {
                return;
            }

            // Every entry is saved as earned in all of its modes; the saved combos are written
            // back unchanged.
            Data.save.collections = list.Select(x => new CollectionData(x.key, x.mode)).ToList();
            Data.save.SaveCollectionFile();
        }

        private List<SaveData.Explanation> ReadExplanationText()
        {
            if (explanationText == null)
            {
                return null;
            }

            var list = new List<SaveData.Explanation>();

            // Splitting on both characters turns every CRLF into an empty string, which the
            // empty-line check then drops.
            var strs = explanationText.text.Split('\r', '\n');

            // Counts which of the five fields the next usable line fills, in order: key, mode,
            // names, scores, need.
            int i = 0;
            var e = new SaveData.Explanation();
            e.name = new string[(int)DataGlobal.MODE.NUM];
            e.score = new List<string>();
            foreach (var text in strs)
            {
                //#はコメント
                if (text.StartsWith("#")) continue;
                // Comment and empty lines do not advance i, so they may appear anywhere.
                if (text == string.Empty) continue;
                switch (i)
                {
                    case 0:
                        e.key = text;
                        break;
                    case 1:
                        // int.Parse throws on a non-numeric line, which ends Start before anything
                        // is saved.
                        e.mode = int.Parse(text);
                        break;
                    case 2:
                        // Names are split on whitespace, one per mode, and modes without a name
                        // reuse the first. For example, "A B" with three modes gives A, B, A.
                        var strs2 = text.Trim().Split();
                        for (int j = 0; j < e.name.Length; j++)
                        {
                            if (j < strs2.Length) e.name[j] = strs2[j];
                            else e.name[j] = strs2[0];
                        }
                        break;
                    case 3:
                        // Repeated spaces give empty tokens, which are skipped.
                        var strs3 = text.Split();
                        foreach (var s in strs3)
                        {
                            if (s == string.Empty) continue;
                            e.score.Add(s);
                        }
                        break;
                    case 4:
                        // A literal backslash-n in the file becomes a real line break.
                        e.need = text.Replace("\\n", "\n");
                        // The record is complete. It is added, a fresh one is prepared, and i is
                        // set to -1 so the increment below brings it back to 0. A trailing record
                        // with fewer than five lines is never added.
                        list.Add(e);
                        e = new SaveData.Explanation();
                        e.score = new List<string>();
                        e.name = new string[(int)DataGlobal.MODE.NUM];
                        i = -1;
                        break;
                    default:
                        break;
                }
                i++;
            }
            return list;
        }
    }
}
