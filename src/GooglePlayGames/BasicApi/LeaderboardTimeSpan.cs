/*
 * Leaderboard time window: daily, weekly or all time, numbered from 1 with no zero member.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }
}
