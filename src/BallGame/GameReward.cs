/*
 * Plain data record holding a reward's type, id and count.
 */
namespace BallGame
{
    public class GameReward
    {
        public int RewardType;
        public int Id;
        public int Count;

    }
}
