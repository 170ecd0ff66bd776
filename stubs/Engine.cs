// Stands in for the Unity engine's player loop: scene loading, Awake/Start/FixedUpdate/Update, coroutines,
// the 2D physics step and its trigger and collision messages, destruction at the end of the frame.
// The host registers scenes and prefabs here and runs frames; the game's scripts never call this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class SceneData
        {
            public string name;
            public readonly List<GameObject> roots = new List<GameObject>();
        }

        /// <summary>
        /// Every frame advances game time by exactly 1/60 second, scaled by Time.timeScale. In
        /// Unity, Time.deltaTime follows the real frame rate instead.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public const float FixedStep = 0.02f;

        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static float fixedTime;
        private static SceneData building;
        private static bool buildingAsset;

        private static int frameCount;

        internal static SceneData ActiveScene { get { return scenes.FirstOrDefault(); } }
        internal static SceneData BuildTarget { get { return buildingAsset ? null : building ?? ActiveScene; } }

        /// <summary>Forgets every loaded scene, prefab, saved preference and the clock, as a new run of the program.</summary>
        public static void Reset()
        {
            sceneBuilders.Clear();
            prefabBuilders.Clear();
            prefabs.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            contacts.Clear();
            fixedTime = 0;
            frameCount = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Time.deltaTime = FrameTime;
            Input.Clear();
            PlayerPrefs.Forget();
            Random.source = new System.Random(1);
            Physics2D.gravity = new Vector2(0, -9.81f);
            Application.quitRequested = false;
        }

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }

        internal static GameObject LoadPrefab(string path)
        {
            if (!prefabs.ContainsKey(path))
            {
                if (!prefabBuilders.ContainsKey(path)) return null;
                buildingAsset = true;
                try { prefabs[path] = prefabBuilders[path](); }
                finally { buildingAsset = false; }
            }
            return prefabs[path];
        }

        internal static void QueueLoad(string name, bool additive) { pendingLoads.Add((name, additive)); }

        internal static void AddRoot(GameObject root, SceneData scene)
        {
            root.owner = scene;
            if (scene != null) scene.roots.Add(root);
        }

        internal static void RemoveRoot(GameObject root)
        {
            if (root.owner != null) root.owner.roots.Remove(root);
        }

        internal static SceneData SceneOf(GameObject o)
        {
            while (o.transform.parent != null) o = o.transform.parent.gameObject;
            return o.owner;
        }

        internal static IEnumerable<GameObject> Walk(GameObject o, bool includeInactive = false)
        {
            if (!includeInactive && !o.activeInHierarchy) yield break;
            yield return o;
            foreach (Transform child in o.transform.children.ToList())
            {
                foreach (GameObject d in Walk(child.gameObject, includeInactive)) yield return d;
            }
        }

        /// <summary>Active objects of every loaded scene, in scene and child order.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            return scenes.ToList().SelectMany(s => s.roots.ToList()).SelectMany(o => Walk(o));
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return ActiveObjects().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        internal static void Awaken(GameObject o)
        {
            if (building != null || buildingAsset || !o.activeInHierarchy) return;
            foreach (MonoBehaviour b in Walk(o).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        private static object Call(MonoBehaviour b, string method, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != args.Length) return null;
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, b.GetType().Name + "." + method);
                return null;
            }
        }

        internal static void Report(Exception e, string where)
        {
            string at = (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine("{0}: {1} in {2} {3}", e.GetType().Name, e.Message, where, at);
        }

        /// <summary>Runs one frame in the engine's order.</summary>
        public static void Frame()
        {
            LoadPending();
            RunStarts();

            fixedTime += FrameTime * Time.timeScale;
            while (fixedTime >= FixedStep && Time.timeScale > 0)
            {
                fixedTime -= FixedStep;
                Time.deltaTime = FixedStep;
                foreach (MonoBehaviour b in Behaviours()) Alive(b, "FixedUpdate");
                PhysicsStep();
                RunStarts();
            }

            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // Update is followed directly by animators, coroutines and destruction. No LateUpdate
            // is ever called here, unlike Unity, which calls LateUpdate after Update each frame.
            foreach (MonoBehaviour b in Behaviours()) Alive(b, "Update");
            foreach (Animator animator in ActiveObjects().SelectMany(o => o.components.OfType<Animator>()).ToList()) animator.Advance(Time.deltaTime);
            ResumeCoroutines();
            DestroyPending();
            Input.Clear();
            frameCount++;
        }

        private static void Alive(MonoBehaviour b, string method)
        {
            if (b.gameObject.activeInHierarchy && b.started) Call(b, method);
        }

        private static void LoadPending()
        {
            List<(string name, bool additive)> loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach ((string name, bool additive) in loads)
            {
                if (!sceneBuilders.ContainsKey(name))
                {
                    Debug.LogError("Scene '" + name + "' couldn't be loaded");
                    continue;
                }
                if (!additive)
                {
                    foreach (GameObject root in scenes.SelectMany(s => s.roots).ToList()) MarkDestroyed(root);
                    scenes.Clear();
                    contacts.Clear();
                }
                SceneData scene = new SceneData { name = name };
                scenes.Add(scene);
                building = scene;
                try { sceneBuilders[name](); }
                finally { building = null; }
                foreach (GameObject root in scene.roots.ToList()) Awaken(root);
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                if (!b.gameObject.activeInHierarchy) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            if (Step(c)) coroutines.Add(c);
            return c;
        }

        // Runs a coroutine to its next wait; false once it has ended.
        private static bool Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e, c.owner.GetType().Name + " coroutine");
                    return false;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                // Only WaitForSeconds is told apart. Any other yielded value, such as
                // WaitForFixedUpdate, WaitForEndOfFrame or a Coroutine, just waits until after the
                // next frame's Update. In Unity these wait for the fixed step, the end of the
                // frame or that coroutine's end.
                c.wakeAt = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                c.yieldedFrame = frameCount;
                return true;
            }
            return false;
        }

        private static void ResumeCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (c.yieldedFrame == frameCount || Time.time < c.wakeAt) continue;
                if (!Step(c)) coroutines.Remove(c);
            }
        }

        internal static void Destroy(Object obj)
        {
            pendingDestroy.Add(obj);
        }

        private static void DestroyPending()
        {
            foreach (Object obj in pendingDestroy.ToList())
            {
                GameObject o = obj as GameObject;
                if (o == null)
                {
                    obj.destroyed = true;
                    continue;
                }
                RemoveRoot(o);
                o.transform.SetParent(null);
                MarkDestroyed(o);
            }
            pendingDestroy.Clear();
        }

        private static void MarkDestroyed(GameObject o)
        {
            o.destroyed = true;
            foreach (Component c in o.components) c.destroyed = true;
            foreach (Transform child in o.transform.children) MarkDestroyed(child.gameObject);
        }

        // The physics step: bodies fall under Physics2D.gravity, stop against solid boxes, and
        // boxes that start or stop overlapping a body's box send their messages.
        private static void PhysicsStep()
        {
            // Only enabled BoxCollider2D boxes take part, always axis-aligned. There are no body
            // types, mass, rotation, friction or bounce, and a body that hits a solid box loses
            // all velocity on that axis. This is unlike Unity's 2D physics, which simulates all of
            // these.
            List<BoxCollider2D> colliders = ActiveObjects().SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
            List<BoxCollider2D> solids = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();

            foreach (Rigidbody2D body in ActiveObjects().SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
            {
                body.velocity += Physics2D.gravity * body.gravityScale * FixedStep;
                BoxCollider2D box = body.GetComponent<BoxCollider2D>();
                // Short moves, so that a fast body cannot pass through a box.
                int moves = 1 + (int)(Math.Max(Math.Abs(body.velocity.x), Math.Abs(body.velocity.y)) * FixedStep / 0.25f);
                for (int i = 0; i < moves; i++)
                {
                    Vector3 p = body.transform.position;
                    p.x += body.velocity.x * FixedStep / moves;
                    body.transform.position = p;
                    if (box != null && !box.isTrigger) Resolve(body, box, solids, 0);
                    p = body.transform.position;
                    p.y += body.velocity.y * FixedStep / moves;
                    body.transform.position = p;
                    if (box != null && !box.isTrigger) Resolve(body, box, solids, 1);
                }
            }

            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (a.Overlap(b) > (trigger ? 0f : -0.01f)) now.Add((a, b));
                }
            }

            foreach ((BoxCollider2D a, BoxCollider2D b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Send(b, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
            // Only triggers get an exit message. Solid pairs that separate send no
            // OnCollisionExit2D, and no Stay messages are sent either, unlike Unity, which sends
            // both.
            foreach ((BoxCollider2D a, BoxCollider2D b) in contacts.Where(p => !now.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerExit2D", b);
                    Send(b, "OnTriggerExit2D", a);
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        private static void Resolve(Rigidbody2D body, BoxCollider2D box, List<BoxCollider2D> solids, int axis)
        {
            foreach (BoxCollider2D solid in solids)
            {
                if (box.Overlap(solid) <= 0) continue;
                Vector2 c = box.Center, s = solid.Center;
                Vector2 h = box.Half, sh = solid.Half;
                Vector3 p = body.transform.position;
                Vector2 v = body.velocity;
                if (axis == 0)
                {
                    p.x += c.x < s.x ? (s.x - sh.x - h.x) - c.x : (s.x + sh.x + h.x) - c.x;
                    v.x = 0;
                }
                else
                {
                    p.y += c.y < s.y ? (s.y - sh.y - h.y) - c.y : (s.y + sh.y + h.y) - c.y;
                    v.y = 0;
                }
                body.transform.position = p;
                body.velocity = v;
            }
        }

        private static void Send(Component target, string message, object argument)
        {
            if (!target.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour b in target.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                // A disabled behaviour gets no trigger or collision message here. Unity sends
                // these messages to disabled MonoBehaviours as well.
                if (b.enabled && b.started) Call(b, message, argument);
            }
        }

        internal static void SendMessage(GameObject target, string method, object argument)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) Call(b, method, argument);
        }
    }
}
