/*
 * Selects a public or a social leaderboard; members start at 1, so 0 has no name.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
}
