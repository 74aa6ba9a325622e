/*
 * Grants a bonus when one item, chosen by itemKey, was used at least min times on the current
 * stage. Its per-level score by default scales with the use count. isReached finds the item in the
 * stage's usage and stores its count and display name in fields, which score and bonusName then
 * read. isReached must therefore be evaluated before either of them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Result
{
    public class UseSameItem : Bonus
    {
        string itemName = string.Empty;

        int count = 0;

        [SerializeField]
        string format = "{0}大好き";

        [SerializeField]
        string itemKey = string.Empty;

        [SerializeField]
        private int min = 3;

        [SerializeField]
        private int[] scores = new int[3] { 1000, 1000, 1000 };

        [SerializeField]
        private bool isParUnit = true;


        [SerializeField]
        private string ReachedKey = "love{0}";

        public override string bonusName
        {
            get
            {
                return string.Format(format, itemName);
            }
        }

        public override bool isReached
        {
            get 
            {
                bool isReach = false;

                PlayerData.StagePlayerData stageData = null;
                // -1 stands for an item never used on this stage, and it falls below any
                // non-negative min.
                count = -1;

                stageData = Data.player.stages[Data.player.stageNum];
                foreach (var data in stageData.useItems)
                {
                    if (data.Key.itemKey == itemKey)
                    {
                        count = data.Value;
                        itemName = data.Key.itemName;
                        break;
                    }
                }

                isReach = count >= min;

                return isReach; 
            }
        }

        public override int score
        {
            get 
            {
                int score = 0;
                switch (Data.levelStage.levelName)
                {
                    case "Easy":
                        score = scores[0];
                        break;

                    case "Normal":
                        score = scores[1];
                        break;

                    case "Hard":
                        score = scores[2];
                        break;
                }

                // Positive scores are multiplied by the count clamped to 0..10. For example, 1000
                // with 4 uses gives 4000, and with 15 uses gives 10000. Non-positive scores use
                // the raw count.
                if (isParUnit)
                {
                    if (score > 0)
                    {
                        score *= Mathf.Clamp(count, 0, 10);
                    }
                    else
                    {
                        score *= count;
                    }
                }

                return score; 
            }
        }

        public override TYPE type
        {
            get
            {
                return TYPE.BOTH;
            }
        }

        public override string[] allKeys
        {
            get
            {
                // The key pattern is filled with the lowercased item key, so "Slow" gives
                // "loveslow".
                return new string[1] { string.Format(ReachedKey, itemKey.ToLower()) };
            }
        }

        public override string[] reachedKeys
        {
            get { return allKeys; }
        }
    }
}
