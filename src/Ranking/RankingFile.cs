/*
 * Keeps ranking tables in a binary file named fileName plus .dat under directoryName, and creates
 * the directory when the object is built. A table maps a category name to one list of rows per
 * mode. WriteTextFile flattens it into records of category, mode index, name and score, and
 * ReadTextFile reads such records back, grouping them by category and mode. When the file does not
 * exist, ReadTextFile returns a placeholder table.
 */
using System.Collections.Generic;
using System.IO;

namespace Ranking
{
    public class RankingFile
    {
        private string filePath;
        /// <summary>
        /// ReadTextFile reads at most 70 records.
        /// </summary>
        private int count = 10 * 7;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="directoryName">ディレクトリの名前</param>
        /// <param name="fileName">ファイルの名前</param>
        public RankingFile(string directoryName, string fileName)
        {
            string directoryPath = directoryName;
            if(!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            this.filePath = directoryName + "/" + fileName + ".dat";
        }

        public Dictionary<string, List<List<RankingData>>> ReadTextFile()
        {
            Dictionary<string, List<List<RankingData>>> ret = new Dictionary<string, List<List<RankingData>>>();

            if(File.Exists(filePath))
            {
                using(var fs = new FileStream(this.filePath, FileMode.Open, FileAccess.Read))
                using(var bin = new BinaryReader(fs))
                {
                    try
                    {
                        // Reading stops at the count or at the first failure, such as the end of
                        // the stream or a mode index outside the mode lists; rows read before that
                        // are kept.
                        for(int i = 0; i < this.count; i++)
                        {
                            string category = bin.ReadString();
                            int mode = bin.ReadInt32();
                            string name = bin.ReadString();
                            int score = bin.ReadInt32();
                            if(ret.ContainsKey(category))
                            {
                                ret[category][mode].Add(new RankingData(name, score));
                            }
                            else
                            {
                                // A category seen for the first time gets one empty list per
                                // DataGlobal.MODE entry, so any mode index below MODE.NUM can be
                                // added to.
                                List<List<RankingData>> new_data = new List<List<RankingData>>();
                                for(int j = 0; j < (int)DataGlobal.MODE.NUM; j++)
                                {
                                    new_data.Add(new List<RankingData>());
                                }
                                ret.Add(category, new_data);
                                ret[category][mode].Add(new RankingData(name, score));
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // Placeholder table: categories "score" and "time", each with MODE.NUM modes of 10
                // rows named "---" with score -1. Nothing is written to disk here.
                ret.Clear();
                for(int category = 0; category < 2; category++)
                {
                    List<List<RankingData>> modes = new List<List<RankingData>>();
                    for(int mode = 0; mode < (int)DataGlobal.MODE.NUM; mode++)
                    {
                        List<RankingData> rows = new List<RankingData>();
                        for(int i = 0; i < 10; i++)
                        {
                            rows.Add(new RankingData("---", -1));
                        }
                        modes.Add(rows);
                    }
                    switch(category)
                    {
                        case 0:
                            ret.Add("score", modes);
                            break;
                        case 1:
                            ret.Add("time", modes);
                            break;
                        default:
                            break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 書き込む
        /// </summary>
        /// <param name="data">書き込むデータ</param>
        public void WriteTextFile(Dictionary<string, List<List<RankingData>>> data)
        {
            // Written beside the old file first, so a write that fails leaves the old records whole.
            string tempPath = this.filePath + ".tmp";
            using(var fs = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
            using(var bin = new BinaryWriter(fs))
            {
                foreach(var category_data in data)
                {
                    for(int mode = 0; mode < category_data.Value.Count; mode++)
                    {
                        foreach(RankingData row in category_data.Value[mode])
                        {
                            // Each row carries its own category and mode, in the order
                            // ReadTextFile reads them back; an empty table gives an empty file.
                            bin.Write(category_data.Key);
                            bin.Write(mode);
                            bin.Write(row.userName);
                            bin.Write(row.score);
                        }
                    }
                }
            }

            // The old file is deleted first because File.Move does not replace an existing file.
            if(File.Exists(this.filePath))
            {
                File.Delete(this.filePath);
            }
            File.Move(tempPath, this.filePath);
        }
    }

}
