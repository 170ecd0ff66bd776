// Stands in for the Unity engine's value types and static services (UnityEngine): vectors, colours, maths,
// random numbers, time, logging, the application, the screen, input and saved preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float length = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            if (length <= maxDistanceDelta || length == 0) return target;
            float k = maxDistanceDelta / length;
            return new Vector3(current.x + d.x * k, current.y + d.y * k, current.z + d.z * k);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
    }

    public static class Random
    {
        // A fixed seed: the same actions give the same run.
        internal static System.Random source = new System.Random(1);

        public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
        /// <summary>
        /// The top end is never returned, because NextDouble stays below 1; Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { Android }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at Android; Unity reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate;
        /// <summary>
        /// A writable field pointing at one temp folder that every run on the machine shares; in
        /// Unity it is a read-only path for each application.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-prefs");
        public static bool quitRequested { get; internal set; }

        // The device language, taken from the process's UI culture.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != culture && culture.Parent != CultureInfo.InvariantCulture) culture = culture.Parent;
                string language = culture.EnglishName.Split(' ')[0];
                return Enum.TryParse(language, out SystemLanguage value) ? value : SystemLanguage.Unknown;
            }
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            // Only prints and sets the flag; Unity ends the player, though not in the editor.
            quitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 pixels; Unity reports the device's actual screen.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public TouchPhase phase;
        public int fingerId;
        internal bool overUI;
    }

    public static class Input
    {
        private static readonly List<Touch> touches = new List<Touch>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Always false here; Unity reports the mouse and, by default, lets the first touch act as
        /// button 0.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return false; }

        /// <summary>Host: a touch that begins in the next frame, on the UI or off it.</summary>
        public static void AddTouch(bool overUI) { touches.Add(new Touch { phase = TouchPhase.Began, fingerId = touches.Count, overUI = overUI }); }

        /// <summary>Host: a key held during the next frame.</summary>
        public static void HoldKey(KeyCode key) { keys.Add(key); }

        internal static void Clear()
        {
            touches.Clear();
            keys.Clear();
        }
    }

    /// <summary>Saved preferences: one file in Application.persistentDataPath, written by Save.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        internal static void Forget() { values = null; }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }

        /// <summary>
        /// Nothing reaches the file unless Save runs; Unity also writes preferences on quit without
        /// a call to Save.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value));
        }
    }
}
