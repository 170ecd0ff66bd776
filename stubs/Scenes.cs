// Stands in for the Unity engine's scene manager (UnityEngine.SceneManagement) and analytics (UnityEngine.Analytics).
// A load asked for during a frame happens at the start of the next; analytics print each call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get { string n = name; return Engine.scenes.Any(s => s.name == n); } }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode == LoadSceneMode.Additive); }

        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene?.name }; }
        /// <summary>
        /// GetSceneByName here hands back a Scene carrying whatever name is asked for, loaded or
        /// not; Unity returns an invalid Scene when no loaded scene has that name.
        /// </summary>
        public static Scene GetSceneByName(string name) { return new Scene { name = name }; }
    }
}

namespace UnityEngine.Analytics
{
    public enum Gender { Male, Female, Unknown }
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Analytics.CustomEvent {0}: {1}", customEventName, string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserGender(Gender gender)
        {
            Console.WriteLine("Analytics.SetUserGender {0}", gender);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserBirthYear(int birthYear)
        {
            Console.WriteLine("Analytics.SetUserBirthYear {0}", birthYear);
            return AnalyticsResult.Ok;
        }
    }
}
