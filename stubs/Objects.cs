// Stands in for the Unity engine (UnityEngine): objects, game objects, components, transforms and behaviours.
// Written from the calls the game's scripts make; the host builds scenes with these types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string ownName;

        public virtual string name { get { return ownName; } set { ownName = value; } }

        // As in the engine, a destroyed object compares equal to null and tests as false.
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied. Passing a component throws an InvalidCastException
            // here, unlike Unity, which copies the component's GameObject and returns the copied
            // component.
            GameObject copy = ((GameObject)original).CloneTree(null);
            copy.name = original.name + "(Clone)";
            Engine.AddRoot(copy, Engine.ActiveScene);
            Engine.Awaken(copy);
            return copy;
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Engine.SceneData owner;
        private bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.AddRoot(this, Engine.BuildTarget);
        }

        private GameObject() { }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active) return false;
                return transform.parent != null ? transform.parent.gameObject.activeInHierarchy : owner != null;
            }
        }

        public void SetActive(bool value)
        {
            active = value;
            // Activating only runs Awake on behaviours not yet awoken. No OnEnable or OnDisable is
            // ever called, unlike Unity, which calls them on activation and deactivation.
            if (value) Engine.Awaken(this);
        }

        /// <summary>
        /// No Awake runs for a MonoBehaviour added this way, unlike Unity, which calls Awake at
        /// once on an active object. Here its Start still runs at the next start pass.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return Engine.Walk(this, includeInactive).SelectMany(o => o.components.OfType<T>()).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return Engine.Walk(this).SelectMany(o => o.components.OfType<T>()).ToArray(); }

        /// <summary>
        /// The name must match exactly. A name with '/' is not read as a hierarchy path, unlike in
        /// Unity.
        /// </summary>
        public static GameObject Find(string name) { return Engine.ActiveObjects().FirstOrDefault(o => o.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.ActiveObjects().FirstOrDefault(o => o.tag == tag); }

        internal GameObject CloneTree(Transform parent)
        {
            GameObject copy = new GameObject { name = name, tag = tag, active = active };
            foreach (Component component in components)
            {
                Component clone = component.CloneFor(copy);
                copy.components.Add(clone);
                if (clone is Transform t) copy.transform = t;
            }
            copy.transform.SetParent(parent);
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.CloneTree(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal virtual Component CloneFor(GameObject copy)
        {
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = copy;
            return clone;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                GameObject root = gameObject;
                Engine.SceneData scene = value == null ? Engine.SceneOf(root) : null;
                Engine.RemoveRoot(root);
                SetParent(value);
                if (value == null) Engine.AddRoot(root, scene);
            }
        }

        internal void SetParent(Transform value)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        internal Vector3 lossyScale
        {
            get
            {
                return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
            }
        }

        // No rotation: the world position is the parent's position plus the parent's scale times
        // the local position.
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parent.lossyScale;
                Vector3 offset = value - parent.position;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        internal override Component CloneFor(GameObject copy)
        {
            Transform clone = (Transform)base.CloneFor(copy);
            clone.children = new List<Transform>();
            clone.parentTransform = null;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        internal override Component CloneFor(GameObject copy)
        {
            MonoBehaviour clone = (MonoBehaviour)base.CloneFor(copy);
            clone.awoken = false;
            clone.started = false;
            return clone;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float wakeAt;
        internal int yieldedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                return camera ? camera.GetComponent<Camera>() : null;
            }
        }
    }
}
