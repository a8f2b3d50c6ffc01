/// <summary>
/// Holds the Play Games achievement and leaderboard identifiers as compile-time constants, so code
/// that unlocks an achievement or posts a score uses one shared name instead of repeating the ID
/// string. leaderboard_game_score is the only leaderboard; every other constant is an achievement.
/// </summary>
public static class GPGSIds

{

	public const string achievement_first_kill = "YOUR_ACHIEVEMENT_ID_FIRST_KILL";

	public const string achievement_century_killer = "YOUR_ACHIEVEMENT_ID_CENTURY_KILLER";

	public const string achievement_100000_mile = "YOUR_ACHIEVEMENT_ID_100000_MILE";

	public const string achievement_immortal = "YOUR_ACHIEVEMENT_ID_IMMORTAL";

	public const string leaderboard_game_score = "YOUR_LEADERBOARD_ID_GAME_SCORE";

	public const string achievement_taste_of_win = "YOUR_ACHIEVEMENT_ID_TASTE_OF_WIN";

	public const string achievement_last_minute_curse = "YOUR_ACHIEVEMENT_ID_LAST_MINUTE_CURSE";

	public const string achievement_solo_ten = "YOUR_ACHIEVEMENT_ID_SOLO_TEN";

	public const string achievement_social_ten = "YOUR_ACHIEVEMENT_ID_SOCIAL_TEN";

	public const string achievement_spare_no_one = "YOUR_ACHIEVEMENT_ID_SPARE_NO_ONE";

	public const string achievement_2k_thunder = "YOUR_ACHIEVEMENT_ID_2K_THUNDER";
}
