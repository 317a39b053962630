using Skater;
using UnityEngine;

public class MainMenuPlayServices : MonoBehaviour
{
    // Ids 1 to 5 are the time trials of levels 1 to 5, 6 to 10 arcade and 11 to 15 knockout.
    private static readonly string[] leaderBoards =
    {
        null,
        GPGSIds.leaderboard_level_1_timetrial, GPGSIds.leaderboard_level_2_timetrial, GPGSIds.leaderboard_level_3_timetrial,
        GPGSIds.leaderboard_level_4_timetrial, GPGSIds.leaderboard_level_5_timetrial,
        GPGSIds.leaderboard_level_1_arcade, GPGSIds.leaderboard_level_2_arcade, GPGSIds.leaderboard_level_3_arcade,
        GPGSIds.leaderboard_level_4_arcade, GPGSIds.leaderboard_level_5_arcade,
        GPGSIds.leaderboard_level_1_knockout, GPGSIds.leaderboard_level_2_knockout, GPGSIds.leaderboard_level_3_knockout,
        GPGSIds.leaderboard_level_4_knockout, GPGSIds.leaderboard_level_5_knockout
    };

    public static void ReportScore(long score, int leaderBoardId)
    {
        string board = leaderBoards[leaderBoardId];
        Social.ReportScore(score, board, (bool success) =>
        {
            Debug.Log(success ? "Score reported to " + board : "Score not reported to " + board);
        });
    }
}
