/*
 * Checks the player rider's controls in a started Level1 race with bot fights turned off: stick
 * acceleration, braking and turning, hitting a wall or ramp, jump heights and landings, pick-ups,
 * hits on bots beside the rider, and the slow-motion trick menu. Finger 1 drives the stick through
 * StickAhead and later moves, while finger 2, begun at (1700, 200), opens the trick menu, which
 * stops time until it is released. Helpers teleport the rider and run one frame, measure a jump's
 * peak with an air turn held for its first 50 frames, and set a bot beside the player.
 */
using System.Linq;
using Soomla.Store.Example;
using UnityEngine;
using Xunit;

public class RiderTests
{
    /// <summary>
    /// Extra prefs follow Game.Level's defaults, so they add keys or override them.
    /// </summary>
    static RigidSkaterControl StartLevel(string mission = "TimeTrial", params object[] prefs)
    {
        Game.Level("Level1", mission, prefs);
        Game.NoFights();
        Game.StartRace();
        return Game.Get<RigidSkaterControl>("Player");
    }

    static void Place(Transform rider, float x, float z, float yaw = 0)
    {
        // y 1 is ground height, as the landing assertions show, and yaw turns the rider about the
        // vertical axis in degrees.
        rider.position = new Vector3(x, 1, z);
        rider.rotation = Quaternion.Euler(0, yaw, 0);
        Engine.Frame();
    }

    static float JumpPeak(RigidSkaterControl rider, float airTurn = 0, int frames = 150)
    {
        Input.SetAxis("Horizontal", airTurn);
        rider.JumpAction(true);
        float peak = 0;
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            peak = Mathf.Max(peak, rider.transform.position.y);
            // The air turn is held for frames 0 to 49 and then released, so the landing assertions
            // see a fixed amount of turn.
            if (i == 49) Input.SetAxis("Horizontal", 0);
        }
        return peak;
    }

    static BotsController BotBeside(string name, float x)
    {
        var bot = Game.Get<BotsController>(name);
        // needsRestart is set before the move, and 0.04 seconds of running let the fight triggers
        // register the bot.
        bot.needsRestart = true;
        bot.transform.position = Game.Find("Player").transform.position + new Vector3(x, 0, 0);
        Game.Run(0.04f);
        return bot;
    }

    static RigidSkaterControl TrickMenu(bool ride, params object[] prefs)
    {
        RigidSkaterControl rider = StartLevel("TimeTrial", prefs);
        // Finger 2 is down before the rider reaches the trick area; ride picks whether it gets
        // there moving from z 16 or is dropped standing at z 25.
        Game.Touch(2, TouchPhase.Began, 1700, 200);
        Place(rider.transform, 0, ride ? 16 : 25);
        if (ride) Game.StickAhead();
        // Steps up to 200 frames until the menu stops time, so a menu that never opens ends the
        // loop and the tests' asserts fail.
        for (int i = 0; i < 200 && Time.timeScale > 0; i++) Engine.Frame();
        return rider;
    }

    static void Release(float x, float y)
    {
        Game.Touch(2, TouchPhase.Moved, x, y);
        Game.Touch(2, TouchPhase.Ended, x, y);
    }

    [Fact]
    public void StickAcceleratesBrakesAndTurnsTheRider()
    {
        Transform rider = StartLevel().transform;
        Game.StickAhead();
        Game.Run(1);
        float firstSecond = rider.position.z;
        Game.Run(1);
        // The second second covers more than twice the first second's distance, which shows the
        // rider accelerating.
        Assert.True(rider.position.z - firstSecond > 2 * firstSecond);
        rider.GetComponent<RigidSkaterControl>().brakePower = 1000;
        // With brakePower at 1000, pulling the stick below its start point brakes the rider to
        // under 0.05 of movement in half a second.
        Game.Touch(1, TouchPhase.Moved, 200, 100);
        Game.Run(1);
        float stopped = rider.position.z;
        Game.Run(0.5f);
        Assert.InRange(rider.position.z - stopped, -0.05f, 0.05f);
        Game.Touch(1, TouchPhase.Moved, 300, 300);
        Game.Run(1);
        Assert.InRange(rider.eulerAngles.y, 80, 100);
        Assert.True(rider.position.x > 0.5f);
    }

    [Fact]
    public void ObstacleAheadStopsASlowRiderAndThrowsAFastOne()
    {
        // The scene's wall stands behind the start, its face at z = -4.5.
        RigidSkaterControl rider = StartLevel();
        // Facing the wall from z -3.3 the rider is too slow to fall and stops before its face;
        // from z 4 it builds up speed over 2.5 s and is thrown.
        Place(rider.transform, 0, -3.3f, 180);
        Game.StickAhead();
        Game.Run(1);
        Assert.InRange(rider.transform.position.z, -3.5f, -3.35f);
        Assert.False(Game.Shown("respawnBtn"));
        Place(rider.transform, 0, 4, 180);
        Game.Run(2.5f);
        Assert.Equal("Fall", rider.anim.playingClip);
        Assert.True(Game.Shown("respawnBtn"));
    }

    [Fact]
    public void EnteringARampaStopsHorizontalMotion()
    {
        Transform rider = StartLevel().transform;
        // Facing -x from x -15, the rider is held at x between -18 and -17 after 3 seconds of
        // stick ahead.
        Place(rider, -15, 0, -90);
        Game.StickAhead();
        Game.Run(3);
        Assert.InRange(rider.position.x, -18, -17);
    }

    [Fact]
    public void JumpLiftsTheRiderHigherOnTheTrampolineAndLands()
    {
        RigidSkaterControl rider = StartLevel();
        Assert.InRange(JumpPeak(rider), 2.8f, 3.1f);
        Assert.Equal(1, rider.transform.position.y, 2);
        Place(rider.transform, 0, 25);
        // At z 25 the same jump peaks about 1 unit higher than on plain ground, and both end back
        // on the ground.
        Assert.InRange(JumpPeak(rider), 3.7f, 4.1f);
        Assert.Equal(1, rider.transform.position.y, 2);
    }

    [Fact]
    public void LandingTurnedRoundIsFixedAndABadLandingStopsOrInTheSkateParkThrows()
    {
        RigidSkaterControl rider = StartLevel();
        Transform player = rider.transform;
        Game.StickAhead();
        Game.Run(1);
        // Ending finger 1 stops the stick, so only the air turn of 1 affects the landing, which is
        // corrected to within 10 degrees of straight and keeps the rider moving.
        Game.Touch(1, TouchPhase.Ended, 200, 300);
        JumpPeak(rider, 1);
        Assert.InRange(Mathf.DeltaAngle(player.eulerAngles.y, 0), -10, 10);
        float z = player.position.z;
        Game.Run(0.2f);
        Assert.True(player.position.z > z + 0.5f);
        // A half turn of 0.5 lands badly: the rider stops without being thrown, while at x 25 the
        // same landing plays FallForward and shows the respawn button.
        JumpPeak(rider, 0.5f);
        Vector3 landed = player.position;
        Game.Run(0.5f);
        Assert.Equal(landed, player.position);
        Assert.False(Game.Shown("respawnBtn"));
        Place(player, 25, 0);
        JumpPeak(rider, 0.5f, 70);
        Assert.Equal("FallForward", rider.anim.playingClip);
        Assert.True(Game.Shown("respawnBtn"));
    }

    [Fact]
    public void RidingThroughThePickUpsCollectsPointsAndACrystal()
    {
        StartLevel();
        Game.StickAhead();
        // 2.6 seconds of riding ahead pass one points pick-up and one crystal; the crystal is also
        // saved to PlayerCrystals and both objects are removed.
        Game.Run(2.6f);
        Assert.Equal("10", Game.Text("pointsText"));
        Assert.Equal("1", Game.Text("crystalText"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerCrystals"));
        Assert.DoesNotContain(Engine.Objects, g => g.name == "CollectPoints" || g.name == "CollectCrystals");
    }

    [Fact]
    public void HitKnocksDownABotInTheRightFightTrigger()
    {
        RigidSkaterControl rider = StartLevel("Knockout");
        BotsController bot = BotBeside("Bot3", 1.75f);
        // The bot 1.75 to the right falls back; in Knockout the hit gives 300 points and counts on
        // timeCounterText.
        rider.Hit();
        Assert.Equal("FallBack", bot.anim.playingClip);
        Assert.Equal("RightHit", rider.anim.playingClip);
        Assert.Equal("300", Game.Text("pointsText"));
        Assert.Equal("Knockout", Game.Text("PopupName"));
        Assert.Equal("1", Game.Text("timeCounterText"));
    }

    [Fact]
    public void HitPrefersTheBotInTheLeftTrigger()
    {
        RigidSkaterControl rider = StartLevel();
        BotsController left = BotBeside("Bot2", -1.75f), right = BotBeside("Bot3", 1.75f);
        // With bots on both sides, the left one is hit and the right one stays up.
        rider.Hit();
        Assert.Equal("LeftHit", rider.anim.playingClip);
        Assert.Equal("FallBack", left.anim.playingClip);
        Assert.NotEqual("FallBack", right.anim.playingClip);
    }

    [Fact]
    public void SwingAtNobodyUsesUpTheEnergyUntilEnergyTimePasses()
    {
        RigidSkaterControl rider = StartLevel();
        // A swing at nobody still plays DoubleHit and gives no points, and the next swing at a bot
        // beside the rider does nothing until 3 seconds have passed.
        rider.Hit();
        Assert.Equal("DoubleHit", rider.anim.playingClip);
        Assert.Equal("0", Game.Text("pointsText"));
        BotsController bot = BotBeside("Bot2", -1.75f);
        rider.Hit();
        Assert.NotEqual("FallBack", bot.anim.playingClip);
        Game.Run(3);
        rider.Hit();
        Assert.Equal("FallBack", bot.anim.playingClip);
    }

    [Fact]
    public void TrickMenuOpensInTheTrickAreaAndPerformsTheChosenTrick()
    {
        RigidSkaterControl rider = TrickMenu(true);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Game.Shown("SlowMoObj"));
        Assert.True(Game.Shown("1stTrickButton"));
        Assert.False(Game.Shown("2ndTrickButton"));
        // Moving finger 2 onto the first button lights it; releasing there restores time and
        // performs the Kickflip for 100 points.
        Game.Touch(2, TouchPhase.Moved, 460, 600);
        Assert.True(Game.Shown("Trick1Light"));
        Game.Touch(2, TouchPhase.Ended, 460, 600);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Game.Shown("SlowMoObj"));
        Assert.Equal("Kickflip", rider.anim.playingClip);
        Assert.Equal("Kickflip", Game.Text("PopupName"));
        Assert.Equal("+100", Game.Text("PopupPoints"));
        Assert.Equal("100", Game.Text("pointsText"));
    }

    [Fact]
    public void TrickMenuShowsTheButtonsOfTheHighestOpenedCoastLevel()
    {
        string[] buttons = { "1st", "2nd", "3rd", "4th", "5th", "6th" };
        int[] counts = { 2, 4, 5, 6 };
        for (int level = 2; level <= 5; level++)
        {
            // Opening CoastLevel2 to 5 shows 2, 4, 5 and 6 buttons, while the default prefs show
            // only the first.
            TrickMenu(false, "CoastLevel" + level, "opened");
            Assert.Equal(counts[level - 2], buttons.Count(b => Game.Shown(b + "TrickButton")));
        }
    }

    [Fact]
    public void TrickMenuClosesWithoutATrickWhenTooSlowOrReleasedElsewhere()
    {
        RigidSkaterControl rider = TrickMenu(false);
        // Standing at z 25, releasing on the first button restores time without any trick or
        // points.
        Release(460, 600);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Game.Shown("1stTrickButton"));
        Assert.NotEqual("Kickflip", rider.anim.playingClip);
        Assert.Equal("0", Game.Text("pointsText"));
        Place(rider.transform, 0, 0);
        // A fresh finger 2 touch and a second entry reopen the menu, and releasing at (1000, 900),
        // off the buttons, closes it without a trick.
        Game.Touch(2, TouchPhase.Began, 1700, 200);
        Place(rider.transform, 0, 25);
        Assert.Equal(0, Time.timeScale);
        Release(1000, 900);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Game.Shown("SlowMoObj"));
        Assert.False(Game.Shown("1stTrickButton"));
    }

    [Fact]
    public void FirstTrickWithCoastLevel4OpenedIsMelonGrab()
    {
        RigidSkaterControl rider = TrickMenu(true, "CoastLevel4", "opened");
        // With CoastLevel4 opened, the first button performs the Trick3 clip, announced as Melon
        // Grab.
        Release(460, 600);
        Assert.Equal("Trick3", rider.anim.playingClip);
        Assert.Equal("Melon Grab", Game.Text("PopupName"));
    }
}
