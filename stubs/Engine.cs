// Stand-in for the Unity engine (not the engine itself): the frame loop, scene loading and the
// lifecycle calls. The Player, which does the engine's part, drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames at a fixed step: Start for new scripts, the host's input, Update, the coroutines,
    /// the end of the frame, then the destruction and scene loading asked for during the frame.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame moves Time.time and Time.deltaTime on by exactly this step, unlike Unity,
        /// where deltaTime is the real time the last frame took.
        /// </summary>
        public const float Step = 1 / 60f;
        /// <summary>
        /// Scene builders by name, registered by the host; SceneManager.LoadScene runs them.
        /// </summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        internal static readonly List<Object> Doomed = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool Building;
        internal static string PendingScene;
        private static int FrameCount;

        internal class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public object Wait;
            public int Frame;
            public float Until;
        }

        public static IEnumerable<GameObject> RootObjects => Roots;

        public static void Frame(Action input = null)
        {
            FrameCount++;
            Time.deltaTime = Step;
            Time.time += Step;
            foreach (Behaviour b in Behaviours.ToList())
            {
                if (b.awoken && !b.started && b.Alive && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            if (input != null) Guard(input);
            foreach (Behaviour b in Behaviours.ToList())
            {
                if (b.started && b.Alive && b.isActiveAndEnabled) Call(b, "Update");
            }
            foreach (Routine r in routines.ToList())
            {
                // A routine that yields anything other than null, WaitForSeconds or
                // WaitForEndOfFrame is never resumed here, unlike Unity, which also waits on
                // nested coroutines, custom yield instructions and async operations.
                if (r.Wait == null ? r.Frame < FrameCount : r.Wait is WaitForSeconds && Time.time >= r.Until - 1e-4f) Resume(r);
            }
            foreach (Routine r in routines.ToList().Where(r => r.Wait is WaitForEndOfFrame)) Resume(r);
            List<Object> doomed = Doomed.ToList();
            Doomed.Clear();
            doomed.ForEach(DestroyNow);
            if (PendingScene != null) Load(PendingScene);
        }

        /// <summary>
        /// Replaces every object not kept by DontDestroyOnLoad with the named scene's; all its objects
        /// get Awake and OnEnable before any Start.
        /// </summary>
        public static void Load(string scene)
        {
            PendingScene = null;
            Roots.Where(r => !r.kept).ToList().ForEach(DestroyNow);
            Building = true;
            try { Scenes[scene](); }
            finally { Building = false; }
            foreach (Behaviour b in Roots.ToList().SelectMany(r => Tree(r, true)).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => !b.awoken).ToList()) Wake(b);
        }

        /// <summary>
        /// Takes an object out of the scene as a prefab: it is never active and only its copies live.
        /// </summary>
        public static GameObject Prefab(GameObject g)
        {
            Roots.Remove(g);
            g.asset = true;
            return g;
        }

        /// <summary>
        /// Destroys everything and starts the clock again, for a new run in the same process.
        /// </summary>
        public static void Reset()
        {
            Roots.ToList().ForEach(DestroyNow);
            Behaviours.Clear();
            routines.Clear();
            Doomed.Clear();
            Scenes.Clear();
            PendingScene = null;
            FrameCount = 0;
            Time.time = 0;
            Resources.Cache.Clear();
            Input.touches = new Touch[0];
            Input.MouseDown = false;
        }

        /// <summary>
        /// Runs a script call; an exception is logged and the game goes on, as in the engine.
        /// </summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.Log($"exception: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly = false)
        {
            if (activeOnly && !g.activeInHierarchy) yield break;
            yield return g;
            foreach (Transform child in g.transform.children.ToList())
            {
                foreach (GameObject d in Tree(child.gameObject, activeOnly)) yield return d;
            }
        }

        /// <summary>
        /// Looks the method up on the script's own class first, private ones too, then on its bases.
        /// </summary>
        internal static void Call(Behaviour b, string name)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != null; t = t.BaseType)
                {
                    // Only methods that take no parameters are found, and what they return is
                    // dropped. So a Start written as an IEnumerator never runs its body here,
                    // while Unity runs it as a coroutine.
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(b.GetType(), name)] = m;
            }
            if (m != null) Guard(() => m.Invoke(b, null));
        }

        internal static void Wake(Behaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject g)
        {
            foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
            {
                if (!b.awoken) Wake(b);
                else if (b.enabled) Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.awoken && b.enabled).ToList()) Call(b, "OnDisable");
            routines.RemoveAll(r => ReferenceEquals(r.Owner.gameObject, g));
        }

        private static void DestroyNow(Object o)
        {
            if (!(o is GameObject root))
            {
                o.destroyed = true;
                return;
            }
            if (root.destroyed) return;
            List<GameObject> tree = Tree(root).ToList();
            tree.Where(g => g.activeInHierarchy).ToList().ForEach(Deactivate);
            foreach (Behaviour b in tree.SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.awoken).ToList()) Call(b, "OnDestroy");
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                Behaviours.RemoveAll(b => ReferenceEquals(b.gameObject, g));
            }
            routines.RemoveAll(r => r.Owner.destroyed);
            root.transform.SetParent(null, false);
            Roots.Remove(root);
        }

        internal static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.Owner.Alive || !r.Owner.gameObject.activeInHierarchy) return;
            bool more = false;
            Guard(() => more = r.Body.MoveNext());
            if (!more) return;
            r.Wait = r.Body.Current;
            r.Frame = FrameCount;
            r.Until = Time.time + ((r.Wait as WaitForSeconds)?.Seconds ?? 0);
            routines.Add(r);
        }

        /// <summary>
        /// Copies the tree with new components holding the original's public field values; lists and
        /// arrays are new, and references inside the tree point at the copies.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => Copyable(f.FieldType)))
                {
                    f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (!Building) Tree(copy, true).ToList().ForEach(Activate);
            return copy;
        }

        private static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
        {
            var n = new GameObject(g.name, g.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { active = g.active };
            map[g] = n;
            map[g.transform] = n.transform;
            foreach (Component c in g.components.Skip(1))
            {
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.gameObject = n;
                n.components.Add(d);
                map[c] = d;
                if (d is Behaviour b)
                {
                    Behaviours.Add(b);
                    b.CopyState((Behaviour)c);
                }
            }
            foreach (Transform child in g.transform.children) Copy(child.gameObject, map).transform.SetParent(n.transform, false);
            return n;
        }

        private static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && Copyable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]));

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out Object copy):
                    return copy;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(Remap(item, map));
                    return list;
                default:
                    return value;
            }
        }
    }
}
