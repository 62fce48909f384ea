/*
 * Where a leaderboard listing begins: at the top scores or centred on the player, numbered from 1.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }
}
