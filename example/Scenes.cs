// The game's scenes, built in code the way its scene files would hold them: the project's classes with
// their fields wired as the editor would. A blank placeholder stands for any missing art and sound.
using System.Collections.Generic;
using System.Linq;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    static readonly string[] clipNames =
    {
        "Backside 360", "Backside 720", "Backside 1080", "Spin KickTrick", "Manual", "Backside 5-0", "360 flip", "Trick3",
        "Judo Air", "Kickflip", "Jump", "RightHit", "LeftHit", "DoubleHit", "Fall", "FallBack", "FallForward",
        "RunningStraight", "TurnLeft", "TurnRight", "Boost"
    };

    public static void Register()
    {
        LayerMask.names[8] = "TraceCheckpoints";
        Engine.RegisterScene("Shop", Shop);
        Engine.RegisterScene("Level", Level);
        Engine.RegisterScene("LoadingScene", () => { });
        Engine.RegisterScene("MainMenu", () => { });
        Engine.RegisterScene("ChooseMap", () => { });
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = Obj(name, parent, active: active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static BoxCollider Box(string name, Transform parent, Vector3 at, Vector3 size, string tag = "Untagged", bool trigger = true)
    {
        BoxCollider box = Obj(name, parent, at.x, at.y, at.z).AddComponent<BoxCollider>();
        box.tag = tag;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static Animation Clips(GameObject go)
    {
        var anim = go.AddComponent<Animation>();
        foreach (string clip in clipNames) anim.AddClip(new AnimationClip { name = clip }, clip);
        return anim;
    }

    static void Set(object target, string field, object value) { target.GetType().GetField(field).SetValue(target, value); }

    static void Shop()
    {
        GameObject skater = Obj("Skater");
        Animation anim = Clips(skater);
        Material clothes = new Material { name = "Clothes" }, skate = new Material { name = "Skate" };
        skater.AddComponent<Renderer>().materials = new[] { clothes, skate };
        Transform canvas = Obj("Canvas").transform;
        Text crystals = Label("Crystals", canvas, PlayerPrefs.GetInt("PlayerCrystals").ToString());
        Text points = Label("Points", canvas, PlayerPrefs.GetInt("PlayerPoints").ToString());
        GameObject noCrystals = Label("NoCrystalsMenu", canvas, "Not enough crystals", false).gameObject;
        foreach (var item in new[] { "Clothes1 Red Shirt RedShirt 3", "Clothes2 Green Shirt GreenShirt 5" }.Select(s => s.Split(' ')))
        {
            var buy = Obj(item[0], canvas).AddComponent<BuyClothes>();
            buy.clothesName = item[1] + " " + item[2];
            buy.clothTexture = new Texture { name = item[3] };
            buy.priceForCloth = int.Parse(item[4]);
            buy.buyButton = Label(item[0] + "Buy", canvas, "Buy").gameObject;
            buy.useButton = Label(item[0] + "Use", canvas, "Use").gameObject;
            buy.clothesNameText = Label(item[0] + "Name", canvas);
            buy.clothesPriceText = Label(item[0] + "Price", canvas);
            buy.crystalText = crystals;
            buy.noCrystalsMenu = noCrystals;
            buy.playerClothesMaterial = clothes;
        }
        foreach (var item in new[] { "Skate1 Fire Deck FireDeck 3", "Skate2 Wave Deck WaveDeck 4" }.Select(s => s.Split(' ')))
        {
            var buy = Obj(item[0], canvas).AddComponent<BuySkates>();
            buy.skateName = item[1] + " " + item[2];
            buy.skateTexture = new Texture { name = item[3] };
            buy.priceForSkate = int.Parse(item[4]);
            buy.buyButton = Label(item[0] + "Buy", canvas, "Buy").gameObject;
            buy.useButton = Label(item[0] + "Use", canvas, "Use").gameObject;
            buy.skateNameText = Label(item[0] + "Name", canvas);
            buy.skatePriceText = Label(item[0] + "Price", canvas);
            buy.crystalText = crystals;
            buy.noCrystalsMenu = noCrystals;
            buy.playerSkateMaterial = skate;
        }
        foreach (var item in new[] { "Trick1|Backside 360|1000", "Trick2|Judo Air|2000" }.Select(s => s.Split('|')))
        {
            var buy = Obj(item[0], canvas).AddComponent<BuyTricks>();
            buy.trickName = item[1];
            buy.priceForTrick = int.Parse(item[2]);
            buy.buyButton = Label(item[0] + "Buy", canvas, "Buy").gameObject;
            buy.trickNameText = Label(item[0] + "Name", canvas);
            buy.playerPointsText = points;
            buy.anim = anim;
        }
    }

    // One scene for all five levels: x across, z ahead, y up; the ground's top is at y = 0.
    static void Level()
    {
        AudioClip blank = new AudioClip { name = "blank" };
        GameObject camera = Obj("Main Camera", null, 0, 5, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Obj("Billboard", null, 5, 1, 50).AddComponent<RotateTowardCamera>();
        Box("Ground", null, new Vector3(0, -0.5f, 100), new Vector3(200, 1, 400), trigger: false);

        // Added first, so its Start runs before the checkpoint collector's.
        GameObject level = Obj("LevelManager");
        var lm = level.AddComponent<LevelManager>();
        lm.adMobBannerScript = level.AddComponent<ShowAdMobBanner>();
        lm.adMobBannerScript.adUnitId = "level-banner";
        GameObject music = Obj("Music Audio Source");
        var musicSingleton = music.AddComponent<MusicSingleton>();
        musicSingleton.musicSource = music.AddComponent<AudioSource>();
        musicSingleton.levelTracks = new[] { new AudioClip { name = "LevelTrack1" }, new AudioClip { name = "LevelTrack2" } };
        lm.musicObject = music;

        Transform canvas = Obj("Canvas").transform;
        lm.canvasObj = canvas.gameObject;
        lm.pointsText = Label("pointsText", canvas);
        lm.crystalText = Label("crystalText", canvas);
        lm.timeCounterText = Label("timeCounterText", canvas);
        lm.timeCounterObject = lm.timeCounterText.gameObject;
        lm.startTimer = Label("startTimer", canvas);
        lm.startTimerObj = lm.startTimer.gameObject;
        lm.pauseButton = Label("pauseButton", canvas, "Pause").gameObject;
        lm.pauseMenu = Obj("pauseMenu", canvas, active: false);
        Transform menu = lm.pauseMenu.transform;
        lm.finishTitle = Label("finishTitle", menu, "FINISH", false).gameObject;
        lm.finishText = Label("finishText", menu);
        lm.nextLevelBtn = Label("nextLevelBtn", menu, "Next level").gameObject;
        lm.resumeBtn = Label("resumeBtn", menu, "Resume").gameObject;
        lm.goalButton = Label("goalButton", canvas, "Start").gameObject;
        lm.goalText = Label("goalText", lm.goalButton.transform);
        lm.respawnBtn = Label("respawnBtn", canvas, "Respawn", false).gameObject;
        lm.tutorialElements = new[] { Label("tutorial", canvas, "Tutorial").gameObject };
        lm.allTrampolines = Obj("allTrampolines");
        lm.trickUIPrefab = new GameObject("TrickPopup");
        Engine.MakePrefab(lm.trickUIPrefab);
        var popup = lm.trickUIPrefab.AddComponent<UITrickAnimation>();
        popup.pointsText = Label("PopupPoints", lm.trickUIPrefab.transform);
        popup.trickName = Label("PopupName", lm.trickUIPrefab.transform);

        GameObject player = Obj("Player", null, 0, 1, 0);
        player.tag = "Player";
        var control = player.AddComponent<RigidSkaterControl>();
        var collector = player.AddComponent<CheckPointsCollector>();
        lm.playerControl = control;
        lm.playerTransform = player.transform;
        lm.playerStartPositionsOnLevels = Enumerable.Repeat(Obj("PlayerStart", null, 0, 1, 0).transform, 5).ToArray();
        control.anim = Clips(player);
        control.accelerationHorizontal = 300;
        control.horizontalFriction = 50;
        control.energyTime = 3;
        control.colliderRayCastStart = Obj("colliderRayCastStart", player.transform, 0, 0, 0.6f).transform;
        control.skatingLoopSound = control.pedalSound = control.ollieSound = control.fallSound = control.fallAltSound = control.collectSound = blank;
        control.joystickMovement = Obj("Joystick", canvas, 200, 200).AddComponent<Joystick>();
        control.levelManagerScript = lm;
        control.animatorEnergy = Obj("energyBar", canvas).AddComponent<Animator>();
        control.leftCheckFight = FightTrigger(player, -1, null);
        control.rightCheckFight = FightTrigger(player, 1, null);
        control.checkPointsScript = collector;
        control.WrongWayTitle = collector.wrongWayTitle = Obj("WrongWayTitle", canvas, active: false);
        control.SlowMoObj = Obj("SlowMoObj", canvas, active: false);
        control.SlowMoText = Label("SlowMoText", control.SlowMoObj.transform);
        GameObject trickButton = Label("TrickButton", canvas, "Trick").gameObject;
        trickButton.transform.position = new Vector3(1700, 200, 0);
        trickButton.tag = "TrickButton";
        trickButton.AddComponent<BoxCollider2D>().size = new Vector2(200, 200);
        string[] buttons = { "1stTrickButton", "2ndTrickButton", "3rdTrickButton", "4thTrickButton", "5thTrickButton", "6thTrickButton" };
        for (int n = 1; n <= 6; n++)
        {
            GameObject button = Obj(buttons[n - 1], canvas, 460 + 200 * (n - 1), 600, active: false);
            button.tag = "TrickButton";
            button.AddComponent<BoxCollider2D>().size = new Vector2(150, 150);
            Set(control, "Trick" + n + "Btn", button);
            Set(control, "Trick" + n + "BtnScr", button.AddComponent<Button>());
            Set(control, "Trick" + n + "Light", Obj("Trick" + n + "Light", button.transform, active: false));
            Set(control, "Trick" + n + "Name", Label("Trick" + n + "Name", button.transform));
            Set(control, "Trick" + n + "Points", Label("Trick" + n + "Points", button.transform));
        }

        // The finish menu is the pause menu.
        collector.menuUI = lm.pauseMenu;
        collector.nextLevelButton = lm.nextLevelBtn;
        collector.finishTitle = lm.finishTitle;
        collector.finishText = lm.finishText;
        collector.resumeBtn = lm.resumeBtn;
        collector.finishTimeText = Label("finishTimeText", menu, active: false);
        collector.finishTimeObj = collector.finishTimeText.gameObject;
        collector.openedTricksText = Label("openedTricksText", menu, active: false);
        collector.openedTricksObj = collector.openedTricksText.gameObject;
        collector.levelManager = lm;
        collector.playerControl = control;
        collector.traceAngle = Obj("traceAngle", player.transform).transform;

        float[] botX = { -8, -4, 4, 8 };
        for (int n = 1; n <= 4; n++)
        {
            GameObject bot = Obj("Bot" + n, null, botX[n - 1], 1, 0);
            bot.tag = "Bot";
            bot.AddComponent<Rigidbody>();
            bot.AddComponent<CapsuleCollider>();
            var bc = bot.AddComponent<BotsController>();
            bc.anim = Clips(bot);
            bc.accelerationHorizontal = 300;
            bc.horizontalFriction = 50;
            bc.absoluteMaxSpeed = 700;
            bc.colliderRayCastStart = Obj("colliderRayCastStart", bot.transform, 0, 0, 0.6f).transform;
            bc.skatingLoopSound = bc.pedalSound = bc.ollieSound = bc.fallSound = bc.fallAltSound = blank;
            bc.levelManager = lm;
            bc.playerTransform = player.transform;
            FightTrigger(bot, -1, bc);
            FightTrigger(bot, 1, bc);
            var settings = bot.AddComponent<BotSettings>();
            settings.botsControlScript = bc;
            settings.botRenderer = bot.AddComponent<Renderer>();
            settings.botRenderer.materials = new[] { new Material { name = "BotClothes" }, new Material { name = "BotSkin" } };
            settings.ClothesTextures = new[] { new Texture { name = "BotShirt1" }, new Texture { name = "BotShirt2" } };
            settings.SkinTextures = new[] { new Texture { name = "BotSkin1" }, new Texture { name = "BotSkin2" } };
            lm.botsArray.Add(bc);
            Set(lm, "bot" + n + "Obj", bot);
            Set(lm, "bot" + n + "StartPositionsOnLevels", Enumerable.Repeat(Obj("Bot" + n + "Start", null, botX[n - 1], 1, 0).transform, 5).ToArray());
        }

        // Each level's checkpoints for the rider, for the bots and for tracing, at z = 40, 80 and 120.
        for (int n = 1; n <= 5; n++)
        {
            var sets = new List<GameObject>();
            foreach (string set in new[] { "CheckpointPlayer", "CheckpointBot", "TraceCheckpoints" })
            {
                GameObject parent = Obj("level" + n + set, null, active: false);
                var array = parent.AddComponent<CheckPointsArray>();
                array.CheckPoints = new List<GameObject>();
                for (int z = 40; z <= 120; z += 40)
                {
                    string tag = set == "CheckpointPlayer" ? "Checkpoint" : set == "TraceCheckpoints" ? "traceCheckPoint" : "Untagged";
                    GameObject checkpoint = Box(set + z, parent.transform, new Vector3(0, 1, z), new Vector3(40, 12, 1), tag).gameObject;
                    if (set == "TraceCheckpoints") checkpoint.layer = LayerMask.NameToLayer("TraceCheckpoints");
                    array.CheckPoints.Add(checkpoint);
                }
                sets.Add(parent);
            }
            Set(lm, "level" + n + "CheckpointPlayer", sets[0]);
            Set(lm, "level" + n + "CheckpointPlayerArray", sets[0].GetComponent<CheckPointsArray>());
            Set(lm, "level" + n + "CheckpointBot", sets[1]);
            Set(lm, "level" + n + "CheckpointBotArray", sets[1].GetComponent<CheckPointsArray>());
            Set(collector, "traceCheckpointsLevel" + n, sets[2].GetComponent<CheckPointsArray>().CheckPoints);
        }

        // Trigger boxes reach from below the ground to above a jump, so that rays from a rider's centre
        // start inside them.
        Box("CollectPoints", null, new Vector3(0, 1, 10), new Vector3(1, 12, 1), "CollectPoints");
        Box("CollectCrystals", null, new Vector3(0, 1, 15), new Vector3(1, 12, 1), "CollectCrystals");
        Box("TrickArea", null, new Vector3(0, 1, 25), new Vector3(3, 12, 10), "TrickArea");
        Box("botJump", null, new Vector3(0, 1, 60), new Vector3(40, 12, 1), "botJump");
        Box("Rampa", null, new Vector3(-19, 1, 0), new Vector3(2, 12, 4), "Rampa");
        Box("SkatePark", null, new Vector3(25, 1, 0), new Vector3(30, 12, 20), "SkatePark");
        Box("DeathArea", null, new Vector3(47.5f, 1, 0), new Vector3(5, 12, 20), "DeathArea");
        // A solid wall behind the start, off the race line.
        Box("Wall", null, new Vector3(0, 1, -5), new Vector3(20, 4, 1), trigger: false);
    }

    // A side box reaching 0.5 to 3 units from the rider's centre.
    static FightTriggerCheck FightTrigger(GameObject rider, int side, BotsController bot)
    {
        BoxCollider box = Box(side < 0 ? "LeftFightTrigger" : "RightFightTrigger", rider.transform, new Vector3(side * 1.75f, 0, 0), new Vector3(2.5f, 2, 2));
        var check = box.gameObject.AddComponent<FightTriggerCheck>();
        check.isBot = bot != null;
        check.botsControl = bot;
        check.leftTrigger = side < 0;
        return check;
    }
}
