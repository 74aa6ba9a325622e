/*
 * Lets stage data come from text files beside the build. When readOutFile is set, Awake reads
 * StageText/mode.txt and StageText/stage.txt under Application.dataPath as UTF-8 and hands them to
 * the StageGroupData and StageTextData components on the same object. If either file fails to
 * load, neither is applied.
 */
using UnityEngine;
using System.IO;
using System.Text;

namespace LevelSelect
{ 
    public class ReadFile : MonoBehaviour
    {
        [SerializeField]
        private bool readOutFile;

        private Endless.StageGroupData _group;
        private Endless.StageTextData _stext;

        private Endless.StageGroupData group
        {
            get
            {
                // GetComponent runs only until a component is found, and the result is cached.
                if (_group == null)
                {
                    _group = GetComponent<Endless.StageGroupData>();
                }
                return _group;
            }
        }

        private Endless.StageTextData stageText
        {
            get
            {
                if (_stext == null)
                {
                    _stext = GetComponent<Endless.StageTextData>();
                }
                return _stext;
            }
        }

        private void Awake()
        {
            if (!readOutFile)
            {
                return;
            }

            string mode = string.Empty, stage = string.Empty;

            if (!LoadTextFile("StageText/mode", ref mode))
            {
                return;
            }

            // Both files must load before either is passed on, so the two components are never fed
            // from mixed sources.
            if (!LoadTextFile("StageText/stage", ref stage))
            {
                return;
            }

            group.ReadText(mode);
            stageText.ReadStageText(stage);
        }

        private bool LoadTextFile(string fileName, ref string text)
        {
            bool result = false;
            try
            {
                // For example, "StageText/mode" becomes dataPath + "/StageText/mode.txt".
                var info = new FileInfo(Application.dataPath + "/" + fileName + ".txt");
                var reader = new StreamReader(info.OpenRead(), Encoding.UTF8);
                text = reader.ReadToEnd();
                reader.Close();
                result = true;
            }
            catch { result = false; }
            return result;
        }
    }
}
