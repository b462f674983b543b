namespace VelvoNia.Helpers
{
	/// <summary>
	/// Score categories. Each name is also the device prefs key of its best score, the GameScore
	/// score_type value and the leaderboard key, so the names must not change.
	/// </summary>
	public enum ScoreTypes
	{
		Survival,
		Campaign,
		Arcade,
		Events,
		TwEvTime
	}
}
