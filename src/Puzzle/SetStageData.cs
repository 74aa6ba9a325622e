/*
 * In Awake, when the player is in LEVEL mode, loads the stage data for Data.player.stageNum
 * through Data.levelStage; ENDLESS mode changes nothing.
 */
using UnityEngine;

namespace Puzzle
{
    public class SetStageData : MonoBehaviour
    {
        void Awake()
        {
            switch(Data.player.mode)
            {
                case PlayerData.MODE.ENDLESS:
                    break;
                case PlayerData.MODE.LEVEL:
                    if((Data.levelStage != null)&&(Data.player != null))
                    {
                        Data.levelStage.SetStageData(Data.player.stageNum);
                    }
                    break;
            }

        }
    }
}
