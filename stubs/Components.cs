// Stands in for the Unity engine's assets and built-in components (UnityEngine): Resources, 2D physics,
// renderers, the Animator, audio, particles, and the Social API for sign-in, leaderboards and achievements.
// They keep what they are told; the physics step and the frame loop live in Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    /// <summary>Text files from the Resources folder copied beside the build, prefabs the host registers, blank art.</summary>
    public static class Resources
    {
        private static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                string directory = Path.GetDirectoryName(Path.Combine(folder, path));
                string file = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            if (type == typeof(GameObject)) return Engine.LoadPrefab(path);
            Object placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 Center { get { return transform.position; } }

        internal Vector2 Half
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * scale.x) / 2, Math.Abs(size.y * scale.y) / 2);
            }
        }

        // How far the two boxes overlap on their narrower axis; negative when they are apart.
        internal float Overlap(BoxCollider2D other)
        {
            Vector2 d = Center - other.Center;
            float x = Half.x + other.Half.x - Math.Abs(d.x);
            float y = Half.y + other.Half.y - Math.Abs(d.y);
            return Math.Min(x, y);
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; private set; }

        internal Collision2D(GameObject other) { gameObject = other; }
    }

    public class Renderer : Behaviour
    {
        private Material ownMaterial;

        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material()); }
            set { ownMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float velocityScale;
        public float lengthScale;
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        public float startSize = 1;
        public bool isStopped { get { return !playing; } }

        public void Play() { playing = true; }
        public void Pause() { playing = false; }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public float pitch = 1;
        public AudioClip lastClip { get; private set; }

        public void Play() { }
        public void PlayOneShot(AudioClip clip) { lastClip = clip; }
    }

    /// <summary>Keeps the state it was told to play and its time, and calls the functions the host
    /// attaches to a state's time on the object's behaviours, as clip events do.</summary>
    public class Animator : Behaviour
    {
        private readonly List<(string state, float time, string function, int argument)> events = new List<(string, float, string, int)>();
        private float stateTime;

        public string state { get; private set; }

        public void Play(string stateName) { Enter(stateName); }
        public void PlayInFixedTime(string stateName) { Enter(stateName); }

        // Asking again for the state that is playing lets it go on, as the engine does.
        private void Enter(string stateName)
        {
            if (state == stateName) return;
            state = stateName;
            stateTime = 0;
        }

        /// <summary>Host: calls function(argument) on the object's behaviours when state has played for time seconds.</summary>
        public void AddEvent(string stateName, float time, string function, int argument) { events.Add((stateName, time, function, argument)); }

        internal void Advance(float deltaTime)
        {
            if (!enabled || state == null) return;
            float before = stateTime;
            stateTime += deltaTime;
            foreach (var e in events.Where(e => e.state == state && e.time > before && e.time <= stateTime).ToList())
            {
                Engine.SendMessage(gameObject, e.function, e.argument);
            }
        }
    }

    /// <summary>The platform's games service: accepts the sign-in and prints each call it gets.</summary>
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("Social.ReportProgress {0} {1}", achievementID, progress);
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("Social.ReportScore {0} {1}", board, score);
            callback(true);
        }

        public static void ShowLeaderboardUI() { Console.WriteLine("Social.ShowLeaderboardUI"); }
        public static void ShowAchievementsUI() { Console.WriteLine("Social.ShowAchievementsUI"); }

        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("Social.localUser.Authenticate");
                callback(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
