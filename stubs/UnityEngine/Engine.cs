// Stand-in for the Unity engine: the player loop, messages, coroutines, invokes, destroys,
// Instantiate and scene loading. The host (the example or a test) drives it with Frame and Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>Every live object, active or not, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;
        internal static readonly HashSet<GameObject> keep = new HashSet<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool loading;
        static int pendingScene = -1;

        /// <summary>Every error logged, in order; the host and tests may read and clear it.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>How many scenes have been loaded.</summary>
        public static int SceneLoads;

        internal class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }

        public static void RegisterScene(int buildIndex, Action builder) => scenes[buildIndex] = builder;

        /// <summary>Destroys everything and resets time, input and settings, as at a fresh start.</summary>
        public static void Reset()
        {
            keep.Clear();
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); scenes.Clear(); Errors.Clear();
            pendingScene = -1; QuitRequested = false; loading = false;
            Time.Reset(); Input.Clear(); PlayerPrefs.DeleteAll(); AudioListener.pause = false;
            Application.loadedLevel = 0; Application.platform = RuntimePlatform.WindowsPlayer;
        }

        /// <summary>Loads a scene at once, as the engine does at start-up.</summary>
        public static void LoadNow(int buildIndex)
        {
            foreach (var g in objects.ToList())
                if (g.transform.parent == null && !keep.Contains(g)) DestroyNow(g);
            Application.loadedLevel = buildIndex;
            SceneLoads++;
            loading = true;
            int first = objects.Count;
            try { scenes[buildIndex](); }
            finally { loading = false; }
            foreach (var g in objects.Skip(first).Where(g => g.transform.parent == null).ToList())
                if (g.activeInHierarchy) ActivationChanged(g, true);
        }

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
        }

        public static void Frame()
        {
            Time.BeginFrame();
            RunStarts();
            while (Time.timeScale > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }
            Each("Update");
            foreach (var c in coroutines.ToList()) if (coroutines.Contains(c)) Step(c);
            RunInvokes();
            foreach (var g in objects.ToList())
                foreach (var c in g.components.ToList())
                    if (c is IEngineTicked t && ((Behaviour)c).enabled && g.activeInHierarchy && !c.destroyed) t.Tick(Time.deltaTime);
            Each("LateUpdate");
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadNow(s); }
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = Live().Where(b => b.awoken && !b.started && b.enabled).ToList()).Count > 0)
                foreach (var b in pending)
                    if (!b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
        }

        static void Each(string message)
        {
            foreach (var b in Live())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
        }

        /// <summary>Calls a message found by name at any access level, with or without its argument.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var m = Find(b.GetType(), message, args.Length);
            if (m == null && args.Length > 0) { m = Find(b.GetType(), message, 0); args = new object[0]; }
            if (m == null) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        /// <summary>Sends a message to every awake, enabled behaviour on an active object.</summary>
        internal static void SendToObject(GameObject g, string message, params object[] args)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                if (b.awoken && b.enabled && g.activeInHierarchy) Send(b, message, args);
        }

        /// <summary>As the engine does, an exception in a script is logged and the frame goes on.</summary>
        static void LogException(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        static MethodInfo Find(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            return methods[(type, name, argc)] = found;
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Send(b, "OnEnable");
        }

        /// <summary>First activation runs Awake; OnEnable or OnDisable go through the active tree.</summary>
        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            if (loading) return;
            foreach (var a in g.components.OfType<AudioSource>()) if (nowActive && a.enabled) a.OnEnabledChanged();
            foreach (var c in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive) Wake(c);
                else
                {
                    if (c.awoken && c.enabled) Send(c, "OnDisable");
                    coroutines.RemoveAll(r => r.owner == c);
                }
                if (nowActive != g.activeInHierarchy) return;
            }
            foreach (var child in g.transform.children.ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
        }

        internal static void Step(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); return; }
            if (Time.time < c.waitUntil) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            // Only WaitForSeconds delays a coroutine here; any other yielded value, a nested
            // coroutine included, resumes it next frame, whereas Unity waits for a nested
            // coroutine to finish.
            if (c.routine.Current is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate)
        {
            if (Find(b.GetType(), method, 0) == null)
                Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + method + " couldn't be called.");
            else invokes.Add(new Invocation { owner = b, method = method, due = Time.time + time, rate = rate });
        }

        static void RunInvokes()
        {
            if (Time.timeScale == 0) return;
            foreach (var i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.due > Time.time + 1e-5f || !invokes.Contains(i)) continue;
                if (i.rate < 0) invokes.Remove(i); else i.due += i.rate;
                Send(i.owner, i.method);
            }
        }

        internal static void Destroy(Object o, float t)
        {
            if (!ReferenceEquals(o, null)) destroys.Add((o, Time.time + t));
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g.components.Where(c => !(c is Transform)).ToList()) DestroyNow(c);
                g.transform.destroyed = true;
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
                keep.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        // ---- Instantiate: copies the tree and points references into it at the copies ----

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = (original as Component)?.gameObject ?? original as GameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = Shell(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList()) CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Engine).Assembly);
                copy.transform.position = position ?? source.transform.position;
                copy.transform.rotation = rotation ?? source.transform.rotation;
            }
            finally { loading = wasLoading; }
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return (T)map[original];
        }

        static GameObject Shell(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) g.SetActive(false);
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var cg = Shell(child.gameObject, map);
                cg.transform.SetParent(g.transform);
                cg.transform.localPosition = child.localPosition;
                cg.transform.localRotation = child.localRotation;
            }
            return g;
        }

        /// <summary>Copies what the engine would serialize: public or [SerializeField] fields of game
        /// classes, every field of engine classes below Component.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all)
        {
            if (from is GameObject || from is Transform) return;
            if (from is Behaviour fb) ((Behaviour)to)._enabled = fb._enabled;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                // Dictionaries are copied into the clone here, while Unity does not serialize
                // them, so a clone there keeps what its own field initializer gave.
                case IDictionary d:
                    var dict = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in d) dict[e.Key] = CopyValue(e.Value, map);
                    return dict;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map));
                    return list;
            }
            // An object of a class without [Serializable] is shared with the clone here, whereas
            // Unity leaves such a field at the clone's own initial value.
            if (v.GetType().IsValueType || !v.GetType().IsDefined(typeof(SerializableAttribute), false)) return v;
            var copy = RuntimeHelpers.GetUninitializedObject(v.GetType());
            // Every field of a serializable class is copied here, private and [NonSerialized] ones
            // too, whereas Unity copies only its public or [SerializeField] fields.
            foreach (var f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, CopyValue(f.GetValue(v), map));
            return copy;
        }
    }

    /// <summary>Engine components updated once a frame (animators, nav agents).</summary>
    internal interface IEngineTicked { void Tick(float deltaTime); }
}
