// The start: registers the build list, loads scene 0 and plays frames from the commands typed on standard input.
using System;
using Object = UnityEngine.Object;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const string Usage = "commands: wait S | press KEY | hold KEY[+KEY...] S | drag DX DY S";

    public static void Main()
    {
        Scenes.Register();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine($"[loaded {scene.name}, {mode}]");
        SceneManager.sceneUnloaded += scene => Console.WriteLine($"[unloaded {scene.name}]");
        SceneManager.LoadScene(0);
        Engine.Step();
        Console.WriteLine(Usage);
        Console.WriteLine(Status());
        for (string line; (line = Console.ReadLine()) != null; )
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                Run(words);
                Console.WriteLine(Status());
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"'{line}': {e.Message} ({Usage})");
            }
        }
    }

    static void Run(string[] words)
    {
        int Frames(string seconds) => (int)Math.Round(float.Parse(seconds) * 60);
        switch (words[0])
        {
            case "wait":
                for (int i = Frames(words[1]); i > 0; i--) Engine.Step();
                break;
            case "press":
                Engine.Step(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "hold":
                KeyCode[] keys = words[1].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
                for (int i = Frames(words[2]); i > 0; i--) Engine.Step(keys);
                break;
            case "drag":
                var move = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
                for (int i = Frames(words[3]); i > 0; i--) Engine.Step(move);
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    /// <summary>One line of what a player would see.</summary>
    static string Status()
    {
        string scenes = string.Join(" ", Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt)
            .Select(s => (s == SceneManager.GetActiveScene() ? "*" : "") + s.name));
        string menu = "none";
        UIController ui = Object.FindObjectsOfType<UIController>().FirstOrDefault();
        if (ui != null)
        {
            if (ui.transform.Find("Title").gameObject.activeSelf) menu = "title";
            foreach (string screen in new[] { "L0", "L1" }.SelectMany(l => Enum.GetNames(typeof(GameState)).Select(s => l + "/" + s)))
                if (ui.transform.Find(screen).gameObject.activeSelf) menu = screen;
            var toast = ui.transform.Find("Toast");
            menu += $" | fader {ui.transform.Find("Fader").GetComponent<CanvasRenderer>().GetAlpha():F2} | toast {toast.GetComponent<CanvasRenderer>().GetAlpha():F2}"
                    + $" {((RectTransform)toast).sizeDelta.x}x{((RectTransform)toast).sizeDelta.y}";
        }
        string player = "no player";
        GameObject go = GameObject.Find("Player");
        CameraController cam = Object.FindObjectsOfType<CameraController>().FirstOrDefault();
        if (go != null)
            player = $"player {go.transform.position} control {(go.GetComponent<PlayerController>().enabled ? "on" : "off")}"
                     + $" | camera zoom {-cam?.transform.GetChild(0).GetChild(0).localPosition.z:F2} pitch {cam?.transform.localEulerAngles.x:F0} yaw {cam?.transform.localEulerAngles.y:F0}";
        AudioSource music = MusicBehav.instance != null ? MusicBehav.instance.GetComponent<AudioSource>() : null;
        return $"t {Time.time:F2} x{Time.timeScale:F2} | scenes {scenes} | menu {menu} | {player}"
               + $" | music {(music == null ? "none" : $"{music.volume:F2} {(music.isPlaying ? "playing" : "stopped")}")}"
               + $" | sens {UIController.sensitivity} | {(Screen.fullScreen ? "fullscreen" : "window")} {Screen.width}x{Screen.height}"
               + $" | footprints {Object.FindObjectsOfType<FootstepFade>().Length} snowballs {Object.FindObjectsOfType<Snowball>().Length}"
               + $" projectiles {Object.FindObjectsOfType<Projectile>().Length} effects {Object.FindObjectsOfType<ParticleAutoKill>().Length}";
    }
}
