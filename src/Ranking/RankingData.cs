/*
 * Holds one ranking row: a user name and that user's score.
 */
namespace Ranking
{
    public struct RankingData
    {
        public string userName;
        public int score;

        public RankingData(string name, int score)
        {
            this.userName = name;
            this.score = score;
        }
    }
}
