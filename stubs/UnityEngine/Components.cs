// Stand-in for the Unity engine: audio, rendering, textures, screen, PlayerPrefs and logging, as plain state.
// Nothing is heard or drawn: a sound plays until paused, and a texture is an array of pixels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public int timeSamples;
        float level = 1;
        bool paused;

        public float volume { get => level; set => level = Mathf.Clamp01(value); }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            paused = false;
            timeSamples = 0;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }
    }

    public class AudioListener : Behaviour { }

    public class Animator : Behaviour
    {
        public void SetFloat(string name, float value) { }
        public void SetTrigger(string name) { }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        /// <summary>No shader reads it: nothing is drawn.</summary>
        public void SetColor(string name, Color value) { }
    }

    public class Projector : Behaviour
    {
        public Material material;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
    }

    public enum TextureFormat { Alpha8, RGB24, RGBA32 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
    }

    /// <summary>Pixels row by row from the bottom left, as Unity counts them.</summary>
    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors, int miplevel) => colors.CopyTo(pixels, 0);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
        }

        public void Apply() { }
    }

    public class Sprite : Object { }

    public struct Resolution
    {
        public int width, height, refreshRate;

        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    /// <summary>A window of 960 x 540; a change of size or mode takes effect at the end of the frame.</summary>
    public static class Screen
    {
        static readonly Resolution[] modes =
        {
            new Resolution { width = 960, height = 540, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        static Resolution next;
        static bool nextFullScreen;

        static Screen() => Reset();

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static Resolution[] resolutions => (Resolution[])modes.Clone();
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        static bool full;
        public static bool fullScreen { get => full; set => nextFullScreen = value; }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            next = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            nextFullScreen = fullscreen;
        }

        internal static void Apply()
        {
            width = next.width;
            height = next.height;
            full = nextFullScreen;
        }

        internal static void Reset()
        {
            SetResolution(modes[0].width, modes[0].height, false, 60);
            Apply();
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteAll() => ints.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }
}
