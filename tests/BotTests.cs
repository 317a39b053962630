/*
 * Checks bot behaviour in level scenes built by the Game helpers: the per-level values and
 * textures BotSettings applies, a bot's ride along its checkpoints with a jump, its respawn after
 * Fall and its finish, which fights knock someone down, and how the joystick turns touches into
 * axes. Each test loads its scene afresh through the Game helpers, and a shared lookup, race start
 * and bounded frame loop keep the tests short.
 */
using System.Linq;
using Soomla.Store.Example;
using UnityEngine;
using Xunit;

public class BotTests
{
    /// <summary>
    /// Game.Find uses First, so a number with no object named "Bot" plus n throws instead of
    /// returning null.
    /// </summary>
    static BotsController Bot(int n)
    {
        return Game.Get<BotsController>("Bot" + n);
    }

    /// <summary>
    /// Sends PressStartGame, runs out 4 seconds of countdown, then fetches the LevelManager of the
    /// newly loaded scene.
    /// </summary>
    static LevelManager StartRace(string level = "Level1")
    {
        Game.Level(level);
        Game.StartRace();
        return Game.Manager;
    }

    static void RunUntil(System.Func<bool> done)
    {
        // Steps at most 3000 frames and never fails on its own, so callers assert afterwards to
        // catch a condition that never came true.
        for (int frame = 0; frame < 3000 && !done(); frame++) Engine.Frame();
    }

    [Fact]
    public void BotSettingsSetTheLevelsDifficultyAndDressEachBotFromItsTextures()
    {
        Game.Level("Level2");
        for (int n = 1; n <= 4; n++)
        {
            BotsController bot = Bot(n);
            BotSettings settings = Game.Get<BotSettings>("Bot" + n);
            Assert.Equal(new[] { 40f, 5f, 725f, 1.1f }, new[] { bot.FightProbability, bot.coolDownFightTime, bot.absoluteMaxSpeed, bot.jumpHeight });
            Material[] materials = Game.Get<Renderer>("Bot" + n).materials;
            // Only membership is checked, so any pick from ClothesTextures for the first material
            // and SkinTextures for the second passes.
            Assert.Contains(materials[0].mainTexture, settings.ClothesTextures);
            Assert.Contains(materials[1].mainTexture, settings.SkinTextures);
        }
    }

    // A level scene can't load an unknown level (CheckPointsCollector.Start throws), so BotSettings.Start is run again.
    [Fact]
    public void BotSettingsKeepInspectorValuesForAnUnknownLevel()
    {
        Game.Level();
        // The scene itself was loaded as Level1; only the pref read by the re-run Start names the
        // unknown level.
        PlayerPrefs.SetString("ChoosenLevel", "Level9");
        BotsController bot = Bot(1);
        // All four fields get 50, so the assertion shows that Start overwrote none of them.
        bot.FightProbability = bot.coolDownFightTime = bot.absoluteMaxSpeed = bot.jumpHeight = 50;
        Game.Find("Bot1").SendMessage("Start");
        Assert.Equal(new[] { 50f, 50f, 50f, 50f }, new[] { bot.FightProbability, bot.coolDownFightTime, bot.absoluteMaxSpeed, bot.jumpHeight });
    }

    [Fact]
    public void BotsRideToTheirCheckpointsJumpRespawnAfterAFallAndFinish()
    {
        // Level5's jump height of 1.5 lifts a bot past the 0.1 ground margin in one physics step.
        LevelManager level = StartRace("Level5");
        Game.NoFights();
        BotsController bot = Bot(1);
        Transform rider = bot.transform;
        Game.Run(2);
        Assert.True(rider.position.z > 5 && rider.position.x > -7.9f);
        RunUntil(() => bot.anim.playingClip == "Jump");
        Assert.InRange(rider.position.z, 59f, 61f);
        float top = 0;
        // The loop's increment advances a frame after each sample, so 60 frames are sampled;
        // subtracting the ground height of 1 leaves the rise, e.g. 1.5 must land within 1.35 to
        // 1.65.
        for (int frame = 0; frame < 60; frame++, Engine.Frame()) top = Mathf.Max(top, rider.position.y);
        Assert.InRange(top - 1, 0.9f * bot.jumpHeight, 1.1f * bot.jumpHeight);
        RunUntil(() => rider.position.z > 82);
        bot.Fall(0);
        // After 0.98 s the bot still lies past z 82, and one more frame puts it at the checkpoint
        // at z 80.
        Game.Run(0.98f);
        Assert.True(rider.position.z > 82);
        Engine.Frame();
        Assert.Equal(new Vector3(0, 1, 80), rider.position);
        // Single throws unless the bot has exactly one looping AudioSource; that loop plays again
        // after the respawn.
        Assert.True(bot.gameObject.GetComponents<AudioSource>().Single(a => a.loop).isPlaying);
        // finishPlace reaches 4 once all four bots are in, and by then no object tagged "Bot"
        // remains.
        RunUntil(() => level.finishPlace == 4);
        Assert.Equal(4, level.finishPlace);
        Assert.DoesNotContain(Engine.Objects, g => g.tag == "Bot");
    }

    [Fact]
    public void BotWithoutPassedCheckpointRespawnsAtItsStartPose()
    {
        StartRace();
        BotsController bot = Bot(2);
        Game.Run(1);
        bot.Fall(0);
        Game.Run(1);
        // With no checkpoint passed, the bot returns to its start position with identity rotation.
        Assert.Equal(new Vector3(-4, 1, 0), bot.transform.position);
        Assert.Equal(Quaternion.identity, bot.transform.rotation);
    }

    [Fact]
    public void BotIgnoresACheckpointIndexPastItsList()
    {
        LevelManager level = StartRace();
        BotsController bot = Bot(1);
        // Index 4 is past Bot1's list; its next checkpoint stays CheckpointBot40, and it neither
        // finishes nor is removed.
        bot.SwitchCheckpointNo(4);
        Engine.Frame();
        Assert.Equal("CheckpointBot40", bot.nextCheckPointTransform.name);
        Assert.Equal(0, level.finishPlace);
        Assert.Contains(Engine.Objects, g => g.name == "Bot1");
    }

    [Fact]
    public void BotFightKnocksTheRiderDownOnlyWhenItsProbabilityAllows()
    {
        StartRace();
        Transform player = Game.Find("Player").transform;
        Bot(4).FightProbability = 0;
        player.position = Bot(4).transform.position + new Vector3(2, 0, 0);
        Engine.Frame();
        Assert.False(Game.Shown("respawnBtn"));
        Bot(1).FightProbability = 100;
        // With probability 100 and the player 2 units to its left, Bot1 plays LeftHit and the
        // player falls back, showing the respawn button.
        player.position = Bot(1).transform.position - new Vector3(2, 0, 0);
        Engine.Frame();
        Assert.True(Game.Shown("respawnBtn"));
        Assert.Equal("FallBack", Game.Get<Animation>("Player").playingClip);
        Assert.Equal("LeftHit", Bot(1).anim.playingClip);
    }

    [Fact]
    public void BotFightsAgainOnlyAfterItsCoolDown()
    {
        Game.Level();
        BotsController bot = Bot(1);
        bot.FightProbability = 100;
        // No race is started; Fight is called directly, the first swing knocks Bot3 down, and one
        // at Bot4 does nothing until coolDownFightTime seconds have run.
        bot.Fight(Game.Get<Collider>("Bot3"), true, false);
        Assert.Equal("FallBack", Bot(3).anim.playingClip);
        bot.Fight(Game.Get<Collider>("Bot4"), true, false);
        Assert.NotEqual("FallBack", Bot(4).anim.playingClip);
        Game.Run(bot.coolDownFightTime);
        bot.Fight(Game.Get<Collider>("Bot4"), true, false);
        Assert.Equal("FallBack", Bot(4).anim.playingClip);
    }

    [Fact]
    public void JoystickFollowsOnlyAFingerBegunWithinItsRadius()
    {
        Game.Level();
        Joystick stick = Game.Get<Joystick>("Joystick");
        // Finger 1 begins outside the stick's radius, so its later move leaves both axes at zero.
        Game.Touch(1, TouchPhase.Began, 400, 400);
        Game.Touch(1, TouchPhase.Moved, 250, 200);
        Assert.Equal(new[] { 0f, 0f }, new[] { stick.AxisHoryzontal, stick.AxisVertical });
        // Finger 0 begins inside the radius and sets the axes at once; moving it to x 1000 gives a
        // horizontal value of 1, and Ended zeroes both axes.
        Game.Touch(0, TouchPhase.Began, 250, 150);
        Assert.Equal(new[] { 0.5f, -0.5f }, new[] { stick.AxisHoryzontal, stick.AxisVertical });
        Game.Touch(0, TouchPhase.Moved, 1000, 250);
        Assert.Equal(new[] { 1f, 0.5f }, new[] { stick.AxisHoryzontal, stick.AxisVertical });
        Game.Touch(0, TouchPhase.Ended, 1000, 250);
        Assert.Equal(new[] { 0f, 0f }, new[] { stick.AxisHoryzontal, stick.AxisVertical });
    }
}
