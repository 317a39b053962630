// The start: plays the host's part for the game's scripts. It loads a scene, runs frames, feeds the
// player's taps, touches and keys from standard input and prints what the screen shows.
// Usage: dotnet run --project example -- SCENE [PREFS_FILE] < COMMANDS
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        UnityEngine.Random.InitState(7);
        PlayerPrefs.Open(args.Length > 1 ? args[1] : null);
        Scenes.Register();
        Application.LoadLevel(args.Length > 0 ? args[0] : "Shop");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line != "" && !line.StartsWith("#")) Run(line);
        }
        // Unity writes the prefs when the app quits.
        PlayerPrefs.Save();
        Console.WriteLine("quit");
    }

    static void Run(string line)
    {
        string[] w = line.Split(' ');
        switch (w[0])
        {
            case "wait":
                Wait(float.Parse(w[1]));
                break;
            case "tap":
                Tap(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                break;
            case "touch":
                Touch(int.Parse(w[1]), (TouchPhase)Enum.Parse(typeof(TouchPhase), w[2]), new Vector2(float.Parse(w[3]), float.Parse(w[4])));
                break;
            case "axis":
                Input.SetAxis(w[1], float.Parse(w[2]));
                break;
            case "pause":
                Engine.Pause();
                break;
            case "show":
                if (w.Length == 1) ShowAll();
                else Show(line.Substring(5));
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    // Frames of 0.02 s for that long.
    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / Engine.FrameTime); i > 0; i--) Engine.Frame();
    }

    // A touch is seen in the next frame, which this runs.
    public static void Touch(int finger, TouchPhase phase, Vector2 position)
    {
        Input.SetTouch(finger, phase, position);
        Engine.Frame();
    }

    // A button's click: the method on the object, as SendMessage, its argument turned into the
    // parameter's type.
    static void Tap(string objectName, string method, string arg)
    {
        GameObject go = GameObject.Find(objectName);
        if (go == null)
        {
            Console.WriteLine(objectName + " is not on screen");
            return;
        }
        object value = null;
        if (arg != null)
        {
            MethodInfo m = go.GetComponents<MonoBehaviour>().Select(c => c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)).FirstOrDefault(x => x != null && x.GetParameters().Length == 1);
            value = m == null ? arg : Convert.ChangeType(arg, m.GetParameters()[0].ParameterType);
        }
        go.SendMessage(method, value);
    }

    static void ShowAll()
    {
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text) Console.WriteLine(go.name + ": " + text.text);
            if (go.GetComponent<Rigidbody>()) Console.WriteLine(go.name + " at " + go.transform.position);
        }
    }

    static void Show(string name)
    {
        GameObject go = Engine.Objects.FirstOrDefault(g => g.name == name);
        if (go == null)
        {
            Console.WriteLine("no object " + name);
            return;
        }
        Transform t = go.transform;
        Console.WriteLine(name + (go.activeInHierarchy ? " active" : " inactive") + " at " + t.position + " local " + t.localPosition + " rotation " + t.eulerAngles);
        Text text = go.GetComponent<Text>();
        if (text) Console.WriteLine("  text: " + text.text + (text.color.r == 1 && text.color.g == 0 ? " (red)" : ""));
        Animation anim = go.GetComponent<Animation>();
        if (anim) Console.WriteLine("  animation: " + (anim.playingClip ?? "none"));
        foreach (AudioSource audio in go.GetComponents<AudioSource>())
        {
            Console.WriteLine("  audio: " + (audio.clip == null ? "none" : audio.clip.name) + (audio.isPlaying ? " playing" : " stopped"));
        }
        Renderer renderer = go.GetComponent<Renderer>();
        if (renderer) Console.WriteLine("  textures: " + string.Join(", ", renderer.materials.Select(m => m.mainTexture == null ? "none" : m.mainTexture.name)));
    }
}
