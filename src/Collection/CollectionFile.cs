/*
 * Saves and loads the collection record in a SaveData folder under the application's data path.
 * The record is a binary file of per-level best combos, followed by key and mode pairs.
 * WriteTextFile writes the combos, then each pair in list order. ReadTextFile reads them back in
 * that same order, so the two methods must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Collection
{
    [Serializable]
    public struct CollectionData
    {
        public string key;
        public int mode;

        public CollectionData(string key, int mode)
        {
            this.key = key;
            this.mode = mode;
        }
    }

    public class CollectionFile
    {
        /// <summary>
        /// Set once in the constructor, which also creates the folder if needed, so both methods
        /// can open the path directly.
        /// </summary>
        private String filePath;
        private String directoryName = "SaveData";
        private String fileName = "Collection";

        public CollectionFile()
        {
            // ファイルのアドレス取得
            String dirPath = Application.dataPath + "/" + directoryName;

            // SaveDataのフォルダがなければ作成
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            // ファイルのパス
            filePath = dirPath + "/" + fileName + ".dat";
        }

        public List<CollectionData> ReadTextFile(out short[] combos)
        {
            List<CollectionData> datas = new List<CollectionData>();
            // Returned as zeros when the file is missing or too short to hold every combo.
            combos = new short[(int)DataGlobal.MODE.NUM];

            if (File.Exists(filePath))
            {
                // ファイルを開く
                FileStream fileS = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                BinaryReader fileR = new BinaryReader(fileS);

                try
                {
                    // The combos come first with no count, one Int16 per mode, so the layout
                    // depends on the mode count at the time of writing.
                    for (int i = 0; i < (int)DataGlobal.MODE.NUM; ++i)
                    {
                        combos[i] = fileR.ReadInt16();
                    }
                    // There is no entry count. Reading stops when a read passes the end of the
                    // file and throws, and the empty catch keeps the entries gathered so far. A
                    // trailing entry cut off after its key is not added.
                    while (true)
                    {
                        string key = fileR.ReadString();
                        int mode = fileR.ReadInt32();

                        datas.Add(new CollectionData(key, mode));
                    }
                }
                catch
                {

                }
                finally
                {
                    fileS.Close();
                    fileS.Dispose();
                }
            }
            else
            {
                datas.Clear();
            }

            return datas;
        }

        public void WriteTextFile(List<CollectionData> datas, short[] combos)
        {
            // Written beside the save first, so a write that fails leaves the old save whole.
            String tempPath = filePath + ".tmp";
            FileStream fileS = new FileStream(tempPath, FileMode.Create, FileAccess.Write);
            BinaryWriter fileW = new BinaryWriter(fileS);

            try
            {
                for (int i = 0; i < (int)DataGlobal.MODE.NUM; ++i)
                {
                    // combos must have at least three entries.
                    fileW.Write(combos[i]);
                }

                // BinaryWriter writes each key with a length prefix, followed by its mode as a
                // four-byte integer. These match ReadString and ReadInt32 when reading.
                foreach (CollectionData data in datas)
                {
                    fileW.Write(data.key);
                    fileW.Write(data.mode);
                }
            }
            catch
            {
                // The partial file is dropped and the error goes on to the caller.
                fileS.Close();
                File.Delete(tempPath);
                throw;
            }
            finally
            {
                // Closing again after the catch has already closed the stream does no harm.
                fileS.Close();
                fileS.Dispose();
            }

            if (File.Exists(filePath))
            {
                // Deleted first because File.Move does not replace an existing file.
                File.Delete(filePath);
            }
            File.Move(tempPath, filePath);
        }
    }
}
