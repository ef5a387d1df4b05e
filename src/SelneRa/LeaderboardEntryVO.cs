/*
 * Plain data for one leaderboard entry, with no behaviour.
 */
namespace SelneRa
{
    public class LeaderboardEntryVO
    {
        public string firstName;
        public int movesLeft;
        public string facebookId;
    }
}
