/// <summary>
/// Constant string ids for one leaderboard and five achievements, so calling code refers to these
/// names instead of repeating the literal id strings.
/// </summary>
public static class GPGSIds
{
	public const string leaderboard_score = "YOUR_LEADERBOARD_SCORE_ID";
	public const string achievement_tenten_ten_ten_ten_ten_ten = "YOUR_ACHIEVEMENT_TENTEN_ID";
	public const string achievement_first = "YOUR_ACHIEVEMENT_FIRST_ID";
	public const string achievement_perfect_like_you = "YOUR_ACHIEVEMENT_PERFECT_LIKE_YOU_ID";
	public const string achievement_weeeeeeeeee = "YOUR_ACHIEVEMENT_WEEEEEEEEEE_ID";
	public const string achievement_thats_embarassing = "YOUR_ACHIEVEMENT_THATS_EMBARASSING_ID";
}
