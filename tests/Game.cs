using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>Plays the example's scenes through the engine stand-in, as a player would.</summary>
static class Game
{
    public static void Boot()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
    }

    public static void Run(float seconds, params KeyCode[] keys)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Step(keys);
    }

    /// <summary>Steps frames until the condition holds, for at most the given seconds; false if it never did.</summary>
    public static bool Until(Func<bool> condition, float seconds, params KeyCode[] keys)
    {
        for (int i = (int)(seconds * 60); i > 0 && !condition(); i--) Engine.Step(keys);
        return condition();
    }

    /// <summary>From the title, a key shows the level's Start screen and a key loads it; then the given time passes.</summary>
    public static void StartLevel(int level, float seconds)
    {
        Boot();
        Run(3);
        PlayerPrefs.SetInt("level", level);
        Engine.Step(KeyCode.Return);
        Run(3);
        Engine.Step(KeyCode.Return);
        Run(seconds);
    }

    /// <summary>The level loaded and its intro over.</summary>
    public static void Play(int level) => StartLevel(level, 7);

    public static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();
    public static Transform Menu => Find<UIController>().transform;
    public static bool Showing(string screen) => Menu.Find(screen).gameObject.activeSelf;
    public static Transform Player => GameObject.Find("Player").transform;
    public static Transform Rig => Find<CameraController>().transform;
    public static float Zoom => -Rig.GetChild(0).GetChild(0).localPosition.z;
    public static bool Active(string scene) => SceneManager.GetActiveScene().name == scene;

    /// <summary>What the action printed.</summary>
    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
