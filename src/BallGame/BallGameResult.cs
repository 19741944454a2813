/*
 * Holds a score, star count, game status and city id; CityId only reads and writes its private
 * backing field.
 */
namespace BallGame
{
    public class BallGameResult
    {
        public int Score;
        public int StarCount;
        private int mCityId;
        public BallGameStatus GameStatus;

        public int CityId
        {
            get
            {
                return mCityId;
            }

            set
            {
                mCityId = value;
            }
        }
    }
}
