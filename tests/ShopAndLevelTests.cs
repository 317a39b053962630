/*
 * Exercises the shop scene and the level scene end to end through the Game and Engine helpers.
 * Every test first loads a scene with seeded PlayerPrefs values. It then triggers behaviour with
 * SendMessage or LevelManager calls and advances simulated time with Game.Run or Engine.Frame.
 * Finally it checks UI text, visibility, PlayerPrefs, audio and ad state. PlayerPrefs,
 * Time.timeScale and Engine.Objects are global and shared by all tests, so the assembly-level
 * CollectionBehavior setting runs them one at a time.
 */
using System.Linq;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopAndLevelTests
{
    /// <summary>
    /// Returns the material in the given slot of the Skater renderer. The tests read slot 0 for the
    /// clothes texture and slot 1 for the skate deck texture.
    /// </summary>
    private static Material Worn(int slot)
    {
        return Game.Get<Renderer>("Skater").materials[slot];
    }

    /// <summary>
    /// Finds live trick popups by their instantiated clone name. Position and text checks index
    /// this array directly, so they depend on the order of Engine.Objects.
    /// </summary>
    private static GameObject[] Popups()
    {
        return Engine.Objects.Where(g => g.name == "TrickPopup(Clone)").ToArray();
    }

    [Fact]
    public void BuyingClothesTakesTheExactPriceAndTooFewCrystalsOpenTheNoCrystalsMenu()
    {
        // With 3 crystals and a price of exactly 3, the first purchase leaves a balance of 0. That
        // makes the second item unaffordable.
        Game.Load("Shop", "PlayerCrystals", 3);
        Assert.Equal("3", Game.Text("Clothes1Price"));
        Game.Find("Clothes1").SendMessage("BuyClothesItem");
        Assert.Equal("0", Game.Text("Crystals"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerCrystals"));
        Assert.Equal(1, PlayerPrefs.GetInt("RedShirt"));
        Assert.False(Game.Shown("Clothes1Buy"));
        Assert.True(Game.Shown("Clothes1Use"));
        Assert.False(Game.Shown("NoCrystalsMenu"));
        // A failed purchase opens NoCrystalsMenu but leaves the Buy button visible and the
        // ownership key at 0.
        Game.Find("Clothes2").SendMessage("BuyClothesItem");
        Assert.True(Game.Shown("NoCrystalsMenu"));
        Assert.True(Game.Shown("Clothes2Buy"));
        Assert.Equal(0, PlayerPrefs.GetInt("GreenShirt"));
    }

    [Fact]
    public void ViewingClothesDressesThePreviewAndUsingThemSavesThemForTheSkater()
    {
        // Viewing only retextures the preview and writes no key. Using an item saves it under a
        // key built from the current skater name plus "ClothesName", here "TonyClothesName".
        Game.Load("Shop", "CurrentSkater", "Tony");
        Game.Find("Clothes2").SendMessage("ViewClothesItem");
        Assert.Equal("GreenShirt", Worn(0).mainTexture.name);
        Assert.False(PlayerPrefs.HasKey("TonyClothesName"));
        Game.Find("Clothes1").SendMessage("UseClothesItem");
        Assert.Equal("RedShirt", Worn(0).mainTexture.name);
        Assert.Equal("RedShirt", PlayerPrefs.GetString("TonyClothesName"));
    }

    [Fact]
    public void SkatesAreBoughtWithCrystalsViewedAndUsed()
    {
        // The balance of 4 goes to 0, so Wave Deck costs exactly 4. Its ownership key is
        // "WaveDeck" without the space used in the displayed name.
        Game.Load("Shop", "PlayerCrystals", 4, "CurrentSkater", "Tony");
        Assert.Equal("Wave Deck", Game.Text("Skate2Name"));
        Game.Find("Skate2").SendMessage("BuySkateItem");
        Assert.Equal("0", Game.Text("Crystals"));
        Assert.Equal(1, PlayerPrefs.GetInt("WaveDeck"));
        Assert.False(Game.Shown("Skate2Buy"));
        Assert.True(Game.Shown("Skate2Use"));
        Game.Find("Skate1").SendMessage("BuySkateItem");
        Assert.True(Game.Shown("NoCrystalsMenu"));
        Assert.True(Game.Shown("Skate1Buy"));
        // Viewing works on an item that is not owned: Fire Deck is previewed on slot 1 even though
        // it was never bought.
        Game.Find("Skate1").SendMessage("ViewSkateItem");
        Assert.Equal("FireDeck", Worn(1).mainTexture.name);
        Game.Find("Skate2").SendMessage("UseSkateItem");
        Assert.Equal("WaveDeck", Worn(1).mainTexture.name);
        Assert.Equal("WaveDeck", PlayerPrefs.GetString("TonySkateName"));
    }

    [Fact]
    public void TricksAreBoughtWithPointsOnlyWhenAffordableAndViewedOnThePreviewRider()
    {
        // The label puts the price after the trick name, so 2000 points buys Judo Air exactly.
        // Tricks are saved under their displayed name, spaces included, unlike skates.
        Game.Load("Shop", "PlayerPoints", 2000);
        Assert.Equal("Judo Air    $ 2000", Game.Text("Trick2Name"));
        Game.Find("Trick2").SendMessage("BuyTrick");
        Assert.Equal("0", Game.Text("Points"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerPoints"));
        Assert.Equal(1, PlayerPrefs.GetInt("Judo Air"));
        Assert.False(Game.Shown("Trick2Buy"));
        // With 0 points the trick purchase fails silently. The Buy button stays and, unlike a
        // crystal shortfall, no NoCrystalsMenu opens.
        Game.Find("Trick1").SendMessage("BuyTrick");
        Assert.True(Game.Shown("Trick1Buy"));
        Assert.Equal(0, PlayerPrefs.GetInt("Backside 360"));
        Assert.False(Game.Shown("NoCrystalsMenu"));
        Game.Find("Trick2").SendMessage("ViewTrick");
        Assert.Equal("Judo Air", Game.Get<Animation>("Skater").playingClip);
    }

    [Fact]
    public void OwnedItemsShowUseInsteadOfBuyWhenTheShopOpens()
    {
        // Ownership keys set to 1 before loading are enough to swap Buy for Use when the shop
        // opens. Items without a key keep their Buy button.
        Game.Load("Shop", "RedShirt", 1, "WaveDeck", 1, "Judo Air", 1);
        Assert.True(Game.Shown("Clothes1Use"));
        Assert.False(Game.Shown("Clothes1Buy"));
        Assert.True(Game.Shown("Clothes2Buy"));
        Assert.True(Game.Shown("Skate2Use"));
        Assert.False(Game.Shown("Skate2Buy"));
        Assert.True(Game.Shown("Skate1Buy"));
        Assert.False(Game.Shown("Trick2Buy"));
        Assert.True(Game.Shown("Trick1Buy"));
    }

    [Fact]
    public void NextLevelGoesThroughTheLoadingScreenToTheMapChoice()
    {
        // NextLevel destroys the banner at once. The scene then changes one frame at a time:
        // LoadingScene first, then ChooseMap on the following frame, and the Player object does
        // not survive.
        Game.Level();
        var banner = Game.Get<ShowAdMobBanner>("LevelManager").bannerView;
        Game.Manager.NextLevel();
        Assert.True(banner.isDestroyed);
        Engine.Frame();
        Assert.Equal("LoadingScene", Engine.LoadedScene);
        Engine.Frame();
        Assert.Equal("ChooseMap", Engine.LoadedScene);
        Assert.DoesNotContain(Engine.Objects, g => g.name == "Player");
    }

    [Fact]
    public void OneMusicPlayerPlaysALevelTrackPausesWithTheMenuAndIsKeptOnRestart()
    {
        // Pausing and resuming follow ShowMenu and CloseMenu. After RestartLevel, Single proves
        // that exactly one music object exists and Same proves it is the original instance. It is
        // still playing even though the menu was open when the restart happened.
        Game.Level();
        GameObject music = Game.Find("Music Audio Source");
        var source = music.GetComponent<AudioSource>();
        Assert.StartsWith("LevelTrack", source.clip.name);
        Assert.True(source.isPlaying);
        Game.Manager.ShowMenu();
        Assert.False(source.isPlaying);
        Game.Manager.CloseMenu();
        Assert.True(source.isPlaying);
        Game.Manager.ShowMenu();
        var banner = Game.Get<ShowAdMobBanner>("LevelManager").bannerView;
        Game.Manager.RestartLevel();
        Assert.True(banner.isDestroyed);
        Engine.Frame();
        Assert.Equal("Level", Engine.LoadedScene);
        Assert.Same(music, Engine.Objects.Single(g => g.name == "Music Audio Source"));
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void LevelSetUpShowsTheKnockoutGoalTheSavedTotalsAndTheLevelsCheckpoints()
    {
        // The goal count is read from a key built as "Coast" + level + mode + "missionGoal".
        // Before the race starts, the start timer reads "3" and a Knockout level shows "0" on the
        // time counter.
        Game.Level("Level2", "Knockout", "CoastLevel2KnockoutmissionGoal", 3, "PlayerPoints", 50, "PlayerCrystals", 7);
        Assert.Equal("Drive through all the checkpoints and knockout 3 opponents", Game.Text("goalText"));
        Assert.Equal("50", Game.Text("pointsText"));
        Assert.Equal("7", Game.Text("crystalText"));
        Assert.Equal("0", Game.Text("timeCounterText"));
        Assert.Equal("3", Game.Text("startTimer"));
        Assert.True(Game.Shown("level2CheckpointPlayer"));
        Assert.True(Game.Shown("level2CheckpointBot"));
        Assert.False(Game.Shown("level1CheckpointPlayer"));
        Assert.False(Game.Shown("allTrampolines"));
        Assert.True(Game.Shown("Bot1"));
    }

    [Fact]
    public void TimeTrialAndArcadeGoalsAndTheTimeLimitsOfLevelsThreeToFive()
    {
        // Each entry splits into a level name and the counter text expected once the race starts.
        foreach (var limit in new[] { "Level3 03:19", "Level4 03:39", "Level5 04:59" }.Select(s => s.Split(' ')))
        {
            // A goal of 150 seconds is written as "02:30" in the goal text. The clock instead
            // starts from a per-level limit, for example 03:19 on Level3.
            Game.Level(limit[0], "TimeTrial", "Coast" + limit[0] + "TimeTrialmissionGoal", 150);
            Assert.Equal("Drive through all the checkpoints in 02:30 minutes", Game.Text("goalText"));
            Game.StartRace();
            Assert.Equal(limit[1], Game.Text("timeCounterText"));
        }
        // An Arcade goal is a point target, 500 here, and it leaves the time counter at "0".
        Game.Level("Level1", "Arcade", "CoastLevel1ArcademissionGoal", 500);
        Assert.Equal("Drive through all the checkpoints and get 500 points", Game.Text("goalText"));
        Assert.Equal("0", Game.Text("timeCounterText"));
    }

    [Fact]
    public void FreerideHidesBotsAndGoalAndStartsByItself()
    {
        // A Freeride value of 1 hides the bots, the goal button, the counter and the checkpoints,
        // and shows the trampolines.
        Game.Level("Level1", "TimeTrial", "Freeride", 1);
        Assert.Equal("FREERIDE", Game.Text("startTimer"));
        Assert.False(Game.Shown("goalButton"));
        Assert.False(Game.Shown("timeCounterText"));
        Assert.True(Game.Shown("allTrampolines"));
        Assert.False(Game.Shown("level1CheckpointPlayer"));
        foreach (string bot in new[] { "Bot1", "Bot2", "Bot3", "Bot4" }) Assert.False(Game.Shown(bot));
        // No PressStartGame call is made; the FREERIDE label disappears by itself within 0.3 s.
        Game.Run(0.3f);
        Assert.False(Game.Shown("startTimer"));
    }

    [Fact]
    public void CountdownGoesThreeTwoOneGoThenReleasesTheRiderAndStartsTheClock()
    {
        // The stick is held forward before the start, so any movement during the countdown would
        // show up in z. The player stays at z = 0 to three decimals until after "GO!".
        Game.Level();
        Game.StickAhead();
        Game.Manager.PressStartGame();
        Assert.False(Game.Shown("goalButton"));
        Assert.Equal("3", Game.Text("startTimer"));
        // The first step takes 1.5 s and the later ones take 1 s each. Then 0.32 s after "GO!" the
        // start timer and the tutorial are hidden and the clock reads 02:59, dropping to 02:58 one
        // second later.
        Game.Run(1.5f);
        Assert.Equal("2", Game.Text("startTimer"));
        Game.Run(1);
        Assert.Equal("1", Game.Text("startTimer"));
        Game.Run(1);
        Assert.Equal("GO!", Game.Text("startTimer"));
        Assert.Equal(0, Game.Find("Player").transform.position.z, 3);
        Game.Run(0.32f);
        Assert.False(Game.Shown("startTimer"));
        Assert.False(Game.Shown("tutorial"));
        Assert.Equal("02:59", Game.Text("timeCounterText"));
        Game.Run(1);
        Assert.Equal("02:58", Game.Text("timeCounterText"));
        Assert.True(Game.Find("Player").transform.position.z > 1);
    }

    [Fact]
    public void FirstLevelStartShowsTheTutorialAndClosingItUnderThePauseMenuKeepsTimeStopped()
    {
        // With levelFirstTime at 0, starting the race shows the tutorial, freezes time and sets
        // the key to 1.
        Game.Level("Level1", "TimeTrial", "levelFirstTime", 0);
        Game.StartRace();
        Assert.True(Game.Shown("tutorial"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("levelFirstTime"));
        Game.Manager.ShowMenu();
        // Closing the tutorial while the pause menu is open leaves timeScale at 0. Only CloseMenu
        // restores it to 1.
        Game.Manager.CloseTutorial();
        Assert.False(Game.Shown("tutorial"));
        Assert.Equal(0, Time.timeScale);
        Game.Manager.CloseMenu();
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ClockCountsDownToTimeOutWhichHidesResumeAndRequestsARewardedVideo()
    {
        Game.Level();
        Game.StartRace();
        // Setting timeLeft to 2 means two 1-second steps reach 00:00. The rewarded-video count is
        // captured first so that the check can expect exactly one more request.
        Game.Manager.timeLeft = 2;
        int videos = Supersonic.Agent.rewardedVideoRequests;
        Game.Run(1);
        Assert.Equal("00:01", Game.Text("timeCounterText"));
        Assert.False(Game.Shown("pauseMenu"));
        Game.Run(1);
        Assert.Equal("00:00", Game.Text("timeCounterText"));
        Assert.True(Game.Shown("pauseMenu"));
        Assert.True(Game.Shown("finishTitle"));
        Assert.Equal("TIME OUT!", Game.Text("finishText"));
        // On a time-out the pause menu opens with "TIME OUT!" and without a resume button. The
        // video request appears only after 2 further seconds.
        Assert.False(Game.Shown("resumeBtn"));
        Game.Run(2);
        Assert.Equal(videos + 1, Supersonic.Agent.rewardedVideoRequests);
    }

    [Fact]
    public void PauseMenuStopsTimeAndShowsTheBannerOnTheAppGoingToTheBackground()
    {
        Game.Level();
        var banner = Game.Get<ShowAdMobBanner>("LevelManager").bannerView;
        Assert.False(banner.isShown);
        // Engine.Pause stands for the app going to the background. It opens the pause menu, sets
        // timeScale to 0 and shows the banner, which stays hidden during play.
        Engine.Pause();
        Assert.True(Game.Shown("pauseMenu"));
        Assert.False(Game.Shown("pauseButton"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(banner.isShown);
        Game.Manager.CloseMenu();
        Assert.False(Game.Shown("pauseMenu"));
        Assert.True(Game.Shown("pauseButton"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(banner.isShown);
        Game.Manager.ShowMenu();
        // GoToMenu destroys the banner and puts timeScale back to 1 before loading. That is why
        // 0.04 s of running is enough to reach MainMenu.
        Game.Manager.GoToMenu();
        Assert.True(banner.isDestroyed);
        Assert.Equal(1, Time.timeScale);
        Game.Run(0.04f);
        Assert.Equal("MainMenu", Engine.LoadedScene);
    }

    [Fact]
    public void PointsAndCrystalsAddUpOnTheHudAndInPlayerPrefs()
    {
        // 100 + 10 gives 110 points and 2 + 1 gives 3 crystals, shown on the HUD and saved to
        // PlayerPrefs.
        Game.Level("Level1", "TimeTrial", "PlayerPoints", 100, "PlayerCrystals", 2);
        Game.Manager.AddPoints(10);
        Game.Manager.AddCrystals(1);
        Assert.Equal("110", Game.Text("pointsText"));
        Assert.Equal("3", Game.Text("crystalText"));
        Assert.Equal(110, PlayerPrefs.GetInt("PlayerPoints"));
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerCrystals"));
    }

    [Fact]
    public void TrickPopupsStackUpToThreeFadeAwayAndMinusPointsRewriteTheNewestInRed()
    {
        Game.Level();
        LevelManager manager = Game.Manager;
        // Popups stack downward in slots 45 units apart, at y = 215, 170 and 125. The first two
        // show "Air Walk" and "Melon Grab" rather than the keys passed in.
        manager.AddTrickScreen(false, 100, "Judo Air");
        manager.AddTrickScreen(false, 200, "Trick3");
        manager.AddTrickScreen(false, 300, "Kickflip");
        Assert.Equal(new float[] { 215, 170, 125 }, Popups().Select(p => p.transform.localPosition.y));
        Assert.Equal("Air Walk", Popups()[0].GetComponent<UITrickAnimation>().trickName.text);
        Assert.Equal("Melon Grab", Popups()[1].GetComponent<UITrickAnimation>().trickName.text);
        Game.Run(1);
        // A fourth popup drops the oldest one, so three remain. The call with true and -50 creates
        // no new popup; it rewrites the newest one in red.
        manager.AddTrickScreen(false, 400, "Manual");
        manager.AddTrickScreen(true, -50, "Manual");
        Engine.Frame();
        Assert.Equal(new float[] { 215, 170, 125 }, Popups().Select(p => p.transform.localPosition.y));
        Assert.Equal(new[] { "Melon Grab", "Kickflip", "Manual" }, Popups().Select(p => p.GetComponent<UITrickAnimation>().trickName.text));
        Text newest = Popups()[2].GetComponent<UITrickAnimation>().pointsText;
        Assert.Equal("-50", newest.text);
        Assert.Equal(Color.red, newest.color);
        // The total is 100 + 200 + 300 + 400 - 50 = 950.
        Assert.Equal("950", Game.Text("pointsText"));
        // About 2.1 s after they were added, the first three popups are gone and the survivor has
        // moved up to slot 215. One more second removes it too.
        Game.Run(1.1f);
        Assert.Equal(215, Assert.Single(Popups()).transform.localPosition.y);
        Game.Run(1);
        Assert.Empty(Popups());
    }

    [Fact]
    public void BillboardKeepsTurningItsYawTowardTheMainCamera()
    {
        Game.Level();
        // At first the billboard's local up axis points along -z. After the camera moves to (65,
        // 5, 50), that axis turns to +x with no vertical part, so only the yaw changes.
        Transform billboard = Game.Find("Billboard").transform;
        Vector3 facing = billboard.rotation * Vector3.up;
        Assert.True(facing.z < -0.99f);
        Game.Find("Main Camera").transform.position = new Vector3(65, 5, 50);
        Game.Run(0.1f);
        facing = billboard.rotation * Vector3.up;
        Assert.Equal(1, facing.x, 3);
        Assert.Equal(0, facing.y, 3);
    }
}
