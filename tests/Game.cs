using System.Linq;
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

    public static void Run(float seconds)
    {
        for (int i = (int)System.Math.Round(seconds / Engine.FrameTime); i > 0; i--) Engine.Frame();
    }

    public static void Touch(int finger, TouchPhase phase, float x, float y)
    {
        Input.SetTouch(finger, phase, new Vector2(x, y));
        Engine.Frame();
    }

    public static GameObject Find(string name) { return Engine.Objects.First(g => g.name == name); }
    public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
    public static string Text(string name) { return Get<Text>(name).text; }
    public static bool Shown(string name) { return Find(name).activeInHierarchy; }
}
