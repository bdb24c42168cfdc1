// Stand-in for the Unity engine: time, input, screen, application, cursor, random, logging and the
// inspector attributes that the game's scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float time { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode { Space, Tab, Escape, A, D, E, X, LeftArrow, RightArrow, F1 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<string> held = new HashSet<string>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(string name) => held.Contains(name);
        /// <summary>
        /// This always returns the screen centre in this stub, while Unity reports the actual
        /// pointer position.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        /// <summary>The key goes down for the next frame (host's part).</summary>
        public static void PressKey(KeyCode key) => down.Add(key);
        public static void SetKey(string name, bool isHeld) { if (isHeld) held.Add(name); else held.Remove(name); }

        internal static void EndFrame() => down.Clear();
        internal static void Clear() { down.Clear(); held.Clear(); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// The fullscreen argument is ignored here, whereas Unity uses it to switch the window
        /// mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static void Quit() => Engine.Quit();
    }

    public enum CursorLockMode { None, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) => Console.Error.WriteLine("Ray " + start + " " + dir);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { }
}
