// Stand-in for the Unity engine: time and input, both moved on by Engine.Step, a frame at a time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Every frame lasts this long, whatever the wall clock says, so that runs repeat.</summary>
        public const float frameLength = 1 / 60f;

        public static float timeScale = 1;
        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, which smooths this value over recent frames, the stub returns the current
        /// fixed deltaTime.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = frameLength;
            unscaledTime += frameLength;
            deltaTime = frameLength * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1;
            frameCount = 0;
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
        }
    }

    public enum KeyCode
    {
        None, Return, Escape, Space, Minus, Equals, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown;
        static Vector2 mouseDelta;

        /// <summary>The keys held this frame, and the mouse moving with its left button held when drag is set.</summary>
        internal static void Feed(KeyCode[] keys, Vector2? drag)
        {
            down.Clear();
            down.UnionWith(keys.Where(k => !held.Contains(k)));
            held.Clear();
            held.UnionWith(keys);
            mouseDown = drag.HasValue && !mouseHeld;
            mouseHeld = drag.HasValue;
            mouseDelta = drag ?? new Vector2(0, 0);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Count > 0 || mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return mouseDelta.x;
                case "Mouse Y": return mouseDelta.y;
                // An axis name that is not listed gives 0 in this stub, while Unity throws an
                // ArgumentException for an axis that is not set up.
                default: return 0;
            }
        }

        static float Axis(KeyCode plus, KeyCode plusArrow, KeyCode minus, KeyCode minusArrow) =>
            (GetKey(plus) || GetKey(plusArrow) ? 1 : 0) - (GetKey(minus) || GetKey(minusArrow) ? 1 : 0);
    }
}
