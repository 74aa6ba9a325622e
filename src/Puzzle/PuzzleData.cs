/*
 * Gives the puzzle stage and player values through properties, most of them read straight from
 * Data.stage and Data.player; hp and mp can also be written back. Three values are worked out
 * again on each read: rotSpeedRank subtracts the player's speed rank from the stage's and clamps
 * the result, rotSpeed turns that rank into a speed value, and answer adds two player values and
 * clamps the sum to 0..99.
 */
using UnityEngine;

namespace Puzzle
{
    public class PuzzleData : MonoBehaviour
    {
        /// <summary> パズルのサイズ </summary>
        public int puzzleSize
        {
            get { return Data.stage.puzzleSize; }
        }

        public int damage
        {
            get
            {
                return Data.stage.damage;
            }
        }

        /// <summary> パズルの回転速度 </summary>
        public float rotSpeed
        {
            get
            {
                // A higher rank gives a smaller value. Example: with range y 5, rank 2 and
                // speed_par_rank 0.5, (5 - 2 + 1) * 0.5 = 2; at rank 5 the factor is 1.
                return (Data.stage.speed_rank_range.y - rotSpeedRank + 1) * Data.stage.speed_par_rank;
            }
        }

        /// <summary> パズルの回転速度 ※速度調整用のパラメータのみ </summary>
        private int speed_rank = 1;
        /// <summary> パズルの回転速度 ※直で使わず、rotSpeedを使用</summary>
        public int rotSpeedRank
        {
            get
            {
                // The field is overwritten on every read. Example: stage rank 4, player rank 3 and
                // range (1, 5) give 1, while player rank 5 gives -1, which is clamped to 1.
                speed_rank = Data.stage.rotSpeedRank - Data.player.speed_rank;

                speed_rank = Mathf.Clamp(speed_rank, Data.stage.speed_rank_range.x, Data.stage.speed_rank_range.y);

                return speed_rank;
            }
        }

        /// <summary> 爆弾の出現数 </summary>
        public int bombNum
        {
            get { return Data.stage.bombNum; }
        }

        /// <summary> エネミーの状態 </summary>
        public int enemyHpNum
        {
            get { return Data.stage.enemyHpNum; }
        }
        public int enemySHpNum
        {
            get { return Data.stage.enemySHpNum; }
        }
        public int enemyMpNum
        {
            get { return Data.stage.enemyMpNum; }
        }
        public int enemySMpNum
        {
            get { return Data.stage.enemySMpNum; }
        }
        public int enemyMissNum
        {
            get { return Data.stage.enemyMissNum; }
        }


        //--プレイヤーのステータス--

        /// <summary> プレイヤーのHP </summary>
        public int hp { get { return Data.player.hp; } set { Data.player.hp = value; } }

        /// <summary> プレイヤーの最大HP </summary>
        public int maxHp { get { return Data.player.HP; } }

        /// <summary> プレイヤーのMP </summary>
        public int mp { get { return Data.player.mp; } set { Data.player.mp = value; } }

        /// <summary> プレイヤーの最大MP </summary>
        public int maxMp { get { return Data.player.MP; } }


        /// <summary> 色を当てる必要がある数 </summary>
        private int answerNum = 3;
        public int answer
        {
            get
            {
                // The field is recomputed on every read. Example: AP 2 and answerNum 3 give 5, and
                // any sum over 99 reads as 99.
                answerNum = Data.player.AP + Data.player.answerNum;
                answerNum = Mathf.Clamp(answerNum, 0, 99);
                return answerNum;
            }
        }
    }
}
