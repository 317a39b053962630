/*
 * Holds compile-time string constants used as identifiers: one leaderboard per level 1 to 5 for
 * each of the arcade, timetrial and knockout modes, one completion achievement per level 1 to 5,
 * and a package name. Callers refer to each constant by its name; the class holds no state and has
 * no methods.
 */
namespace Skater {
/// <summary>
/// Since every member is const, callers compile the values into their own code, so changing a value
/// means rebuilding those callers.
/// </summary>
public static class GPGSIds {
	/// <summary>
	/// Declarations are not sorted by level or mode, so add new entries by name, not by position.
	/// </summary>
	public const string leaderboard_level_5_arcade = "YOUR_LEADERBOARD_LEVEL_5_ARCADE_ID";
	public const string leaderboard_level_1_timetrial = "YOUR_LEADERBOARD_LEVEL_1_TIMETRIAL_ID";
	public const string leaderboard_level_4_timetrial = "YOUR_LEADERBOARD_LEVEL_4_TIMETRIAL_ID";
	public const string leaderboard_level_2_knockout = "YOUR_LEADERBOARD_LEVEL_2_KNOCKOUT_ID";
	public const string leaderboard_level_3_timetrial = "YOUR_LEADERBOARD_LEVEL_3_TIMETRIAL_ID";
	public const string leaderboard_level_4_knockout = "YOUR_LEADERBOARD_LEVEL_4_KNOCKOUT_ID";
	/// <summary>
	/// Unlike the other entries, this names the application rather than a leaderboard or
	/// achievement.
	/// </summary>
	public const string package_name = "com.belsaren.skaterbattle";
	public const string leaderboard_level_1_arcade = "YOUR_LEADERBOARD_LEVEL_1_ARCADE_ID";
	public const string leaderboard_level_2_timetrial = "YOUR_LEADERBOARD_LEVEL_2_TIMETRIAL_ID";
	public const string leaderboard_level_1_knockout = "YOUR_LEADERBOARD_LEVEL_1_KNOCKOUT_ID";
	public const string leaderboard_level_5_timetrial = "YOUR_LEADERBOARD_LEVEL_5_TIMETRIAL_ID";
	/// <summary>
	/// There are five achievement constants, one per level, matching the five levels covered by
	/// each leaderboard mode.
	/// </summary>
	public const string achievement_complete_level_1 = "YOUR_ACHIEVEMENT_COMPLETE_LEVEL_1_ID";
	public const string achievement_complete_level_2 = "YOUR_ACHIEVEMENT_COMPLETE_LEVEL_2_ID";
	public const string achievement_complete_level_3 = "YOUR_ACHIEVEMENT_COMPLETE_LEVEL_3_ID";
	public const string achievement_complete_level_4 = "YOUR_ACHIEVEMENT_COMPLETE_LEVEL_4_ID";
	public const string achievement_complete_level_5 = "YOUR_ACHIEVEMENT_COMPLETE_LEVEL_5_ID";
	public const string leaderboard_level_3_arcade = "YOUR_LEADERBOARD_LEVEL_3_ARCADE_ID";
	public const string leaderboard_level_4_arcade = "YOUR_LEADERBOARD_LEVEL_4_ARCADE_ID";
	public const string leaderboard_level_2_arcade = "YOUR_LEADERBOARD_LEVEL_2_ARCADE_ID";
	public const string leaderboard_level_5_knockout = "YOUR_LEADERBOARD_LEVEL_5_KNOCKOUT_ID";
	public const string leaderboard_level_3_knockout = "YOUR_LEADERBOARD_LEVEL_3_KNOCKOUT_ID";
}
}
