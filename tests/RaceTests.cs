/*
 * Checks the race flow around the rider: falling and respawning at the last passed checkpoint,
 * checkpoints counting only in order, the finish menu, and how TimeTrial, Knockout and Arcade
 * decide success, save records and completion flags to PlayerPrefs, report leaderboard scores and
 * open the next level and tricks. Load flattens nested pref arrays built by Completed into the
 * key/value list that Game.Level appends after its own defaults. Most tests skip riding and
 * teleport the player through the checkpoints at z 40, 80 and 120 with Cross and Finish, after
 * setting the count or time the mission judges; Social.scores and Supersonic.Agent show what was
 * reported.
 */
using System.Linq;
using Skater;
using Soomla.Store.Example;
using UnityEngine;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Looked up on every access, so it keeps pointing at the current Player after a test reloads
    /// the scene.
    /// </summary>
    static RigidSkaterControl Rider { get { return Game.Get<RigidSkaterControl>("Player"); } }

    static void Load(string level, string mission, params object[] prefs)
    {
        // Each pref that is itself an object[] is spread and any other is kept as one item, e.g.
        // ("Goal", 60, Completed("Level3", "Arcade")) becomes ("Goal", 60,
        // "CoastLevel3Arcadecomplete", "completed").
        Game.Level(level, mission, prefs.SelectMany(p => p as object[] ?? new[] { p }).ToArray());
    }

    // Level 1 time trial started, no bot fights, the stick held straight ahead.
    static void Ride()
    {
        Load("Level1", "TimeTrial");
        Game.NoFights();
        Game.StartRace();
        Game.StickAhead();
    }

    static void Cross(float z)
    {
        // Teleports to the track's centre at ground height, and the single frame lets the
        // checkpoint trigger at z react.
        Game.Find("Player").transform.position = new Vector3(0, 1, z);
        Engine.Frame();
    }

    static void Finish()
    {
        // The order matters: CheckpointsCountOnlyInOrder shows that a checkpoint crossed out of
        // turn doesn't count.
        Cross(40);
        Cross(80);
        Cross(120);
    }

    static object[] Completed(string level, params string[] missions)
    {
        // Completed("Level1", "TimeTrial", "Arcade") yields "CoastLevel1TimeTrialcomplete",
        // "completed", "CoastLevel1Arcadecomplete", "completed".
        return missions.SelectMany(m => new object[] { "Coast" + level + m + "complete", "completed" }).ToArray();
    }

    [Fact]
    public void FallShowsRespawnScreenAndRespawnReturnsToLastCheckpoint()
    {
        Ride();
        Game.Run(1);
        Transform player = Game.Find("Player").transform;
        Rider.Fall(0);
        Assert.True(Game.Shown("respawnBtn"));
        Assert.True(Game.Manager.adMobBannerScript.bannerView.isShown);
        Assert.Equal("Fall", Rider.anim.playingClip);
        // After 2 seconds the fallen player has come to rest, so its z stays put over one more
        // second.
        Game.Run(2);
        float z = player.position.z;
        Game.Run(1);
        Assert.Equal(z, player.position.z);

        AudioSource loop = Game.Find("Player").GetComponents<AudioSource>().Single(a => a.loop);
        Assert.False(loop.isPlaying);
        // With no checkpoint passed yet, DontNeedsRestart puts the player back at the start,
        // restarts the loop sound and hides the respawn button and banner.
        Game.Find("Player").SendMessage("DontNeedsRestart");
        Assert.Equal(new Vector3(0, 1, 0), player.position);
        Assert.True(loop.isPlaying);
        Assert.False(Game.Shown("respawnBtn"));
        Assert.False(Game.Manager.adMobBannerScript.bannerView.isShown);

        Game.Run(5);
        Assert.True(player.position.z > 40);
        // After 5 seconds of riding the player is past z 40, so this respawn lands on that
        // checkpoint and nextTraceCheckPoint reads 1.
        Rider.Fall(1);
        Game.Find("Player").SendMessage("DontNeedsRestart");
        Assert.Equal(new Vector3(0, 1, 40), player.position);
        Assert.Equal(1, Rider.checkPointsScript.nextTraceCheckPoint);

        // One frame at x 47.5 is asserted to send the player back to the z 40 checkpoint, and
        // crossing 80 afterwards still counts.
        player.position = new Vector3(47.5f, 1, 0);
        Engine.Frame();
        Assert.Equal(new Vector3(0, 1, 40), player.position);
        Cross(80);
        Assert.True(Game.Shown("CheckpointPlayer120"));
    }

    [Fact]
    public void RidingThroughTheThreeCheckpointsOpensTheFinishMenu()
    {
        Ride();
        // Riding ahead for 12 seconds reaches the finish in 11: the time beats the default record
        // of 600 from Game.Level, so 11 is saved and reported, time stops and only the next-level
        // button is offered.
        Game.Run(12);
        Assert.True(Game.Shown("pauseMenu"));
        Assert.True(Game.Shown("finishTitle"));
        Assert.StartsWith("You finished ", Game.Text("finishText"));
        Assert.True(Game.Shown("finishTimeText"));
        Assert.Equal("Complete level in 00:11", Game.Text("finishTimeText"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(Game.Shown("resumeBtn"));
        Assert.True(Game.Shown("nextLevelBtn"));
        Assert.Equal(11, PlayerPrefs.GetInt("CoastLevel1TimeTrial"));
        Assert.Equal(11, Social.scores[GPGSIds.leaderboard_level_1_timetrial]);
        Assert.Equal(1, Supersonic.Agent.rewardedVideoRequests);
    }

    [Fact]
    public void CheckpointsCountOnlyInOrder()
    {
        // No race is started; crossings count anyway, and only the next expected checkpoint is
        // shown.
        Load("Level1", "TimeTrial");
        Assert.True(Game.Shown("CheckpointPlayer40"));
        Assert.False(Game.Shown("CheckpointPlayer80"));
        Cross(80);
        Assert.True(Game.Shown("CheckpointPlayer40"));
        Cross(40);
        Assert.False(Game.Shown("CheckpointPlayer40"));
        Assert.True(Game.Shown("CheckpointPlayer80"));
        // Crossing 120 while 80 is still due leaves the race unfinished.
        Cross(120);
        Assert.True(Game.Shown("CheckpointPlayer80"));
        Assert.False(Game.Shown("pauseMenu"));
    }

    [Fact]
    public void TimeTrialPlaceCountsTheBotsAhead()
    {
        string[] places = { "1st !!!", "2nd !!!", "3rd !!!", "4th" };
        for (int ahead = 0; ahead < places.Length; ahead++)
        {
            Load("Level1", "TimeTrial");
            // finishPlace is set to the number of bots ahead, so 0 reads "1st !!!" and 3 reads
            // "4th".
            Game.Manager.finishPlace = ahead;
            Finish();
            Assert.Equal("You finished " + places[ahead], Game.Text("finishText"));
        }
    }

    [Fact]
    public void TimeTrialBeatingTheGoalCompletesAndANewRecordIsReported()
    {
        Load("Level3", "TimeTrial", "CoastLevel3TimeTrialmissionGoal", 60, "CoastLevel3TimeTrial", 600, Completed("Level3", "Arcade"));
        // Leaving timeLeft 59 under timeToCompleteLevel makes the run take 59 seconds, shown as
        // "00:59".
        Game.Manager.timeLeft = Game.Manager.timeToCompleteLevel - 59;
        Finish();
        Assert.Equal("Complete level in 00:59", Game.Text("finishTimeText"));
        // 59 beats the goal of 60 and the record of 600, so the mission completes, the record
        // becomes 59 and exactly one score is reported; with Knockout still open, ChoosenLevel
        // stays Level3.
        Assert.Equal("completed", PlayerPrefs.GetString("CoastLevel3TimeTrialcomplete"));
        Assert.Equal(59, PlayerPrefs.GetInt("CoastLevel3TimeTrial"));
        Assert.Equal(59, Social.scores[GPGSIds.leaderboard_level_3_timetrial]);
        Assert.Single(Social.scores);
        Assert.Equal("Level3", PlayerPrefs.GetString("ChoosenLevel"));

        Load("Level3", "TimeTrial", "CoastLevel3TimeTrialmissionGoal", 60, "CoastLevel3TimeTrial", 60);
        // 60 seconds, shown as "01:00", only equals the goal and the record, so nothing is
        // completed, the record keeps 60 and no score is reported.
        Game.Manager.timeLeft = Game.Manager.timeToCompleteLevel - 60;
        Finish();
        Assert.Equal("Complete level in 01:00", Game.Text("finishTimeText"));
        Assert.Equal("", PlayerPrefs.GetString("CoastLevel3TimeTrialcomplete"));
        Assert.Equal(60, PlayerPrefs.GetInt("CoastLevel3TimeTrial"));
        Assert.Empty(Social.scores);
    }

    [Fact]
    public void KnockoutSucceedsOnlyAboveTheGoal()
    {
        Load("Level2", "Knockout", "CoastLevel2KnockoutmissionGoal", 1, Completed("Level2", "TimeTrial"));
        // 2 knockouts exceed the goal of 1, so the mission succeeds, saves and reports 2; with
        // Arcade still open no tricks text appears.
        Rider.numberOfKnockouts = 2;
        Finish();
        Assert.Equal("Success", Game.Text("finishText"));
        Assert.Equal("You Knockouted 2 opponents", Game.Text("finishTimeText"));
        Assert.Equal("completed", PlayerPrefs.GetString("CoastLevel2Knockoutcomplete"));
        Assert.Equal(2, PlayerPrefs.GetInt("CoastLevel2Knockout"));
        Assert.Equal(2, Social.scores[GPGSIds.leaderboard_level_2_knockout]);
        Assert.Equal("Level2", PlayerPrefs.GetString("ChoosenLevel"));
        Assert.False(Game.Shown("openedTricksText"));
        Assert.Equal(1, Supersonic.Agent.rewardedVideoRequests);

        Load("Level2", "Knockout", "CoastLevel2KnockoutmissionGoal", 1, "CoastLevel2Knockout", 1);
        // A count equal to the goal of 1 fails: only a strictly higher count succeeds.
        Rider.numberOfKnockouts = 1;
        Finish();
        Assert.Equal("FAILED", Game.Text("finishText"));
        Assert.Equal("", PlayerPrefs.GetString("CoastLevel2Knockoutcomplete"));
        Assert.Empty(Social.scores);
    }

    [Fact]
    public void ArcadeSucceedsOnlyAboveTheGoal()
    {
        Load("Level4", "Arcade", "CoastLevel4ArcademissionGoal", 500, Completed("Level4", "Knockout"));
        // 600 exceeds the goal of 500 and succeeds; the reload below with exactly 500 fails.
        Rider.numberOfCollectedScore = 600;
        Finish();
        Assert.Equal("Success", Game.Text("finishText"));
        Assert.Equal("completed", PlayerPrefs.GetString("CoastLevel4Arcadecomplete"));
        Assert.Equal(600, PlayerPrefs.GetInt("CoastLevel4Arcade"));
        Assert.Equal(600, Social.scores[GPGSIds.leaderboard_level_4_arcade]);
        Assert.Equal("Level4", PlayerPrefs.GetString("ChoosenLevel"));
        Assert.Equal(1, Supersonic.Agent.rewardedVideoRequests);

        Load("Level4", "Arcade", "CoastLevel4ArcademissionGoal", 500, "CoastLevel4Arcade", 500);
        Rider.numberOfCollectedScore = 500;
        Finish();
        Assert.Equal("FAILED", Game.Text("finishText"));
        Assert.Equal("", PlayerPrefs.GetString("CoastLevel4Arcadecomplete"));
        Assert.Empty(Social.scores);
    }

    [Fact]
    public void CompletingAllThreeMissionsOpensTheNextLevelAndTwoTricks()
    {
        Load("Level1", "Knockout", Completed("Level1", "TimeTrial", "Arcade"));
        // This knockout completes the third mission of Level1, which opens CoastLevel2, moves
        // ChoosenLevel to Level2 and unlocks two tricks by setting their prefs to 1.
        Rider.numberOfKnockouts = 1;
        Finish();
        Assert.Equal("opened", PlayerPrefs.GetString("CoastLevel2"));
        Assert.Equal("Level2", PlayerPrefs.GetString("ChoosenLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("Backside 360"));
        Assert.Equal(1, PlayerPrefs.GetInt("Backside 5-0"));
        Assert.True(Game.Shown("openedTricksText"));
        Assert.Equal("Congratulations! You have unlocked Backside 360 and Backside 5-0", Game.Text("openedTricksText"));
    }

    [Fact]
    public void CompletingLevel4ShowsJudoAirOwnedInTheShopAndLevel5StaysPut()
    {
        Load("Level4", "TimeTrial", "CoastLevel4TimeTrialmissionGoal", 60, "CoastLevel4TimeTrial", 600, Completed("Level4", "Knockout", "Arcade"));
        Game.Manager.timeLeft = Game.Manager.timeToCompleteLevel - 59;
        Finish();
        Assert.Equal("Level5", PlayerPrefs.GetString("ChoosenLevel"));
        Assert.Equal(59, PlayerPrefs.GetInt("CoastLevel4TimeTrial"));
        Assert.Equal(59, Social.scores[GPGSIds.leaderboard_level_4_timetrial]);
        Assert.Equal("opened", PlayerPrefs.GetString("CoastLevel5"));
        // The Shop scene is loaded with the Judo Air value the level just saved, where Trick2Buy
        // is hidden and Trick1Buy stays shown.
        Game.Load("Shop", "Judo Air", PlayerPrefs.GetInt("Judo Air"));
        Assert.False(Game.Shown("Trick2Buy"));
        Assert.True(Game.Shown("Trick1Buy"));

        Load("Level5", "Arcade", Completed("Level5", "TimeTrial", "Knockout"));
        Rider.numberOfCollectedScore = 1;
        // With all three Level5 missions done there is no further level, so ChoosenLevel stays
        // Level5 and no tricks text is shown.
        Finish();
        Assert.Equal("Level5", PlayerPrefs.GetString("ChoosenLevel"));
        Assert.False(Game.Shown("openedTricksText"));
    }
}
