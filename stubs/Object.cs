// Stand-in for the Unity engine (not the engine itself): objects, components and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything in a scene or loaded from Resources. A destroyed object compares equal to
    /// null and is false as a bool, as in the engine.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; } = "";
        internal bool destroyed;
        internal virtual bool Alive => !destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Copies a GameObject and its children under parent; Awake and OnEnable run on the copy at once.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)(Object)Engine.Clone((GameObject)(Object)original, parent);

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Doomed.Add(obj);

        public static void DontDestroyOnLoad(Object obj)
            => ((obj as GameObject) ?? ((Component)obj).gameObject).kept = true;
    }

    /// <summary>
    /// A scene object: a Transform, other components and child objects.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, asset;
        public Transform transform { get; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            Engine.Roots.Add(this);
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                Add(type);
            }
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed
            && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Runs Awake and OnEnable on what this turns active, OnDisable on what it turns inactive.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            List<GameObject> tree = Engine.Tree(this).ToList();
            HashSet<GameObject> before = tree.Where(g => g.activeInHierarchy).ToHashSet();
            active = value;
            foreach (GameObject g in tree)
            {
                if (g.activeInHierarchy && !before.Contains(g)) Engine.Activate(g);
                else if (!g.activeInHierarchy && before.Contains(g)) Engine.Deactivate(g);
            }
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        internal Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // Public lists, arrays and strings start empty, as the engine's serialiser leaves them.
            foreach (var f in type.GetFields().Where(f => f.GetValue(c) == null))
            {
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            if (c is Behaviour b)
            {
                Engine.Behaviours.Add(b);
                if (!Engine.Building && activeInHierarchy) Engine.Wake(b);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This object's and its active children's components, inactive objects skipped.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
            => Engine.Tree(this, true).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// The first active object of that name.
        /// </summary>
        public static GameObject Find(string name)
            => Engine.Roots.SelectMany(r => Engine.Tree(r, true)).FirstOrDefault(g => g.name == name);
    }

    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => !destroyed && !gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    /// <summary>
    /// A component that can be turned on and off; turning it runs OnEnable or OnDisable.
    /// </summary>
    public class Behaviour : Component
    {
        private bool on = true;
        internal bool awoken, started;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
        internal void CopyState(Behaviour from) => on = from.on;
    }

    /// <summary>
    /// A script: its Awake, OnEnable, Start, Update, OnDisable and OnDestroy run as the engine runs them.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine to its first yield; the engine resumes it as the yield asks.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { Owner = this, Body = routine });

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>
    /// A data asset, made in code or loaded from Resources.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
    }
}
