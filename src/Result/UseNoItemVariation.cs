/*
 * Grants a bonus on the current stage when none of the items listed in itemKeys was used, worth a
 * fixed score per level. It reads the stage's item use from Data.player and the level name from
 * Data.levelStage. It reports a single record key, ReachedKey, both as its full key set and as its
 * reached keys.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

namespace Result
{
    public class UseNoItemVariation : Bonus
    {
        string itemName = string.Empty;

        [SerializeField]
        string format = "弱体化なし";

        /// <summary>
        /// A used item whose key matches any of these, such as "Slow", withholds the bonus.
        /// </summary>
        [SerializeField]
        private string[] itemKeys = new string[2] { "Slow", "MixDown" };

        [SerializeField]
        private int[] scores = new int[3] { 2000, 4500, 7000 };

        [SerializeField]
        private string ReachedKey = "notuse";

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
                PlayerData.StagePlayerData stageData = Data.player.stages[Data.player.stageNum];
                // Also true when the stage used no items at all, since Any over an empty set is
                // false.
                isReach = !stageData.useItems.Any(x => itemKeys.Contains(x.Key.itemKey));
                return isReach;
            }
        }

        public override int score
        {
            get
            {
                int score = 0;

                // Level names map to scores indices 0 to 2. Any other level name gives a score of
                // 0.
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
                return new string[1] { ReachedKey };
            }
        }

        public override string[] reachedKeys
        {
            get { return allKeys; }
        }
    }
}
