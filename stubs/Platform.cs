// Stand-in for the Unity engine (not the engine itself): time, screen, input, the app's folders,
// saved preferences, the log and scene loading. The host sets what a phone would tell.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// The screen's size in pixels, set by the host.
    /// </summary>
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// The mouse and the touches of this frame, set by the host before the frame runs.
    /// </summary>
    public static class Input
    {
        public static bool MouseDown;
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static bool GetMouseButtonDown(int button) => button == 0 && MouseDown;
        public static Touch GetTouch(int index) => touches[index];
    }

    public enum RuntimePlatform { Android }

    /// <summary>
    /// Runs as the game on the phone; the folders come from the host's settings.
    /// </summary>
    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath { get; set; } = "save";
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
    }

    /// <summary>
    /// Preferences kept as "key=value" lines in a file in the persistent data folder.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// Writes to standard output, a line a message.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class CreateAssetMenuAttribute : Attribute
    {
    }

    public class HideInInspectorAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads a scene the host registered, at the end of this frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;
    }
}
