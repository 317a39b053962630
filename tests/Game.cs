using System.Linq;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;

// Builds the example's scenes on a fresh engine and drives them as the example does.
public static class Game
{
    public static void Load(string scene, params object[] prefs)
    {
        Engine.Reset();
        Scenes.Register();
        for (int i = 0; i < prefs.Length; i += 2)
        {
            if (prefs[i + 1] is int) PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
            else PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
        }
        Application.LoadLevel(scene);
        Engine.Frame();
    }

    // The level as the menus leave it, past the first-time tutorial unless asked for.
    public static void Level(string level = "Level1", string mission = "TimeTrial", params object[] prefs)
    {
        Load("Level", new object[] { "ChoosenMap", "Coast", "ChoosenLevel", level, "ChoosenMission", mission, "levelFirstTime", 1,
            "CoastLevel1TimeTrialmissionGoal", 60, "CoastLevel1TimeTrial", 600 }.Concat(prefs).ToArray());
    }

    public static void Run(float seconds) { Program.Wait(seconds); }
    public static void Touch(int finger, TouchPhase phase, float x, float y) { Program.Touch(finger, phase, new Vector2(x, y)); }

    // Start pressed and the countdown run out.
    public static void StartRace()
    {
        Find("LevelManager").SendMessage("PressStartGame");
        Run(4);
    }

    // The bots never swing at anyone.
    public static void NoFights()
    {
        foreach (GameObject bot in Engine.Objects.Where(g => g.tag == "Bot")) bot.GetComponent<BotsController>().FightProbability = 0;
    }

    public static void StickAhead()
    {
        Touch(1, TouchPhase.Began, 200, 200);
        Touch(1, TouchPhase.Moved, 200, 300);
    }

    public static LevelManager Manager { get { return Get<LevelManager>("LevelManager"); } }

    public static GameObject Find(string name) { return Engine.Objects.First(g => g.name == name); }
    public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
    public static string Text(string name) { return Get<Text>(name).text; }
    public static bool Shown(string name) { return Find(name).activeInHierarchy; }
}
