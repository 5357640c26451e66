// Stand-in for the game engine's runtime: the scene, the frame loop, messages, Invoke, coroutines, copies and destruction,
// and the host API the player and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour b, string m, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static double time, realtime;
        static bool loading;

        public static string DataPath { get; private set; } = Path.Combine(AppContext.BaseDirectory, "data");
        public static Vector3 Pointer { get; set; }
        public static int Touches { get; set; }
        public static bool Online { get; set; } = true;
        public static List<string> Log { get; } = new List<string>();
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static event Action<string> Logged, UrlOpened;
        public static List<GameObject> Roots { get { return new List<GameObject>(roots); } }

        // A new empty world; objects of the old one compare equal to null.
        public static void Reset(string dataPath)
        {
            foreach (GameObject g in roots.Concat(prefabs.Values).SelectMany(Tree).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            roots.Clear(); prefabs.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); keys.Clear();
            loading = false;
            time = realtime = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Pointer = Vector3.zero;
            Touches = 0;
            Online = true;
            Input.multiTouchEnabled = true;
            Log.Clear();
            OpenedUrls.Clear();
            RenderTexture.active = null;
            Application.targetFrameRate = -1;
            Random.rng = new System.Random(0);
            DataPath = Path.GetFullPath(dataPath);
            Directory.CreateDirectory(DataPath);
            PlayerPrefs.Load();
        }

        public static void BeginLoad() { loading = true; }

        // Awake (+ OnEnable) for every component in an active hierarchy, the wakeFirst types first in their order.
        public static void EndLoad(params Type[] wakeFirst)
        {
            loading = false;
            List<MonoBehaviour> all = Active().OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in all.OrderBy(b => { int i = Array.FindIndex(wakeFirst, t => t.IsInstanceOfType(b)); return i < 0 ? int.MaxValue : i; }))
                if (!b.awoken && !b.destroyed && b.go.activeInHierarchy) Wake(b);
        }

        // The hierarchy becomes a template, out of the scene, for Resources.Load and Instantiate.
        public static void RegisterPrefab(string path, GameObject root)
        {
            roots.Remove(root);
            root.template = true;
            prefabs[path] = root;
        }

        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            // Any dt is taken as given; Unity caps Time.deltaTime at Time.maximumDeltaTime, but
            // this stub does not.
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            realtime += dt;
            List<MonoBehaviour> all = Active().OfType<MonoBehaviour>().ToList();
            // No FixedUpdate is sent and no physics runs; Unity calls FixedUpdate on its fixed
            // time steps before Update.
            foreach (MonoBehaviour b in all) if (Runs(b) && !b.started) { b.started = true; Msg(b, "Start"); }
            foreach (MonoBehaviour b in all) if (Runs(b) && b.started) Msg(b, "Update");
            Tick(false);
            foreach (var i in invokes.Where(i => i.due <= time).OrderBy(i => i.due).ToList())
                if (invokes.Remove(i) && !i.b.destroyed) Msg(i.b, i.m);
            foreach (Component c in Active())
            {
                if (c is Animation a && a.enabled) a.Advance(Time.deltaTime);
                if (c is Animator an && an.enabled) an.Advance(Time.deltaTime);
            }
            foreach (MonoBehaviour b in Active().OfType<MonoBehaviour>().ToList()) if (Runs(b) && b.started) Msg(b, "LateUpdate");
            foreach (Camera c in Active().OfType<Camera>().ToList()) if (c.enabled && c.targetTexture != null) c.Render();
            Tick(true);
            foreach (Object o in doomed.ToList()) Kill(o, true);
            doomed.Clear();
            keys.Clear();
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds * 30); n > 0; n--) Step(1 / 30f);
        }

        public static void PressKey(KeyCode key) { keys.Add(key); }

        // A method of any visibility, by name, with arguments matching (missing ones optional).
        public static object Send(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Any).Where(m => m.Name == method))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (args.Length > ps.Length || ps.Skip(args.Length).Any(p => !p.IsOptional)) continue;
                    if (args.Where((a, i) => a == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(a)).Any()) continue;
                    try { return m.Invoke(target, ps.Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray()); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        // ---- inside the stand-in ----

        internal static void Write(string line) { Log.Add(line); Logged?.Invoke(line); }
        internal static void Opened(string url) { OpenedUrls.Add(url); UrlOpened?.Invoke(url); }

        static IEnumerable<GameObject> Tree(GameObject g) { return new[] { g }.Concat(g.tr.children.SelectMany(c => Tree(c.go))); }

        internal static void Collect(GameObject g, List<Component> into, bool inactiveToo)
        {
            into.AddRange(g.comps);
            foreach (Transform c in g.tr.children.ToList()) if (inactiveToo || c.go.active) Collect(c.go, into, inactiveToo);
        }

        // Components of the scene's active objects, in hierarchy order.
        internal static List<Component> Active()
        {
            var l = new List<Component>();
            foreach (GameObject g in roots.ToList()) if (g.active) Collect(g, l, false);
            return l;
        }

        // In the scene (not a prefab template, not destroyed) and not loading.
        internal static bool Live(GameObject g)
        {
            if (loading || g.destroyed) return false;
            Transform t = g.tr;
            while (!(t.parentT is null)) t = t.parentT;
            return !t.go.template;
        }

        static bool Runs(MonoBehaviour b) { return b.awoken && !b.destroyed && b.en && b.go.activeInHierarchy; }

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, Any & ~BindingFlags.Static, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        // Called whatever its visibility; an exception is logged, as the engine does.
        internal static void Msg(MonoBehaviour b, string name)
        {
            MethodInfo m = Message(b.GetType(), name);
            if (m == null) return;
            // A message such as Start declared as IEnumerator only builds the iterator here, and
            // its body never runs; Unity starts such a Start as a coroutine.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Msg(b, "Awake"); }
            if (b.en && !b.destroyed && b.go.activeInHierarchy) Msg(b, "OnEnable");
        }

        // g's hierarchy became active or inactive: deferred Awake, OnEnable / OnDisable; coroutines stop on deactivation.
        internal static void Activate(GameObject g, bool on)
        {
            if (!Live(g)) return;
            var l = new List<Component>();
            Collect(g, l, false);
            foreach (MonoBehaviour b in l.OfType<MonoBehaviour>())
            {
                if (b.destroyed) continue;
                if (on) { if (b.go.activeInHierarchy) Wake(b); }
                else { if (b.awoken && b.en) Msg(b, "OnDisable"); StopRoutines(b); }
            }
        }

        internal static void Kill(Object o, bool messages)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                List<GameObject> all = Tree(g).ToList();
                if (messages && Live(g))
                    foreach (GameObject x in all)
                        foreach (MonoBehaviour b in x.comps.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
                        {
                            if (b.en && x.activeInHierarchy) Msg(b, "OnDisable");
                            Msg(b, "OnDestroy");
                        }
                if (g.tr.parentT is null) roots.Remove(g); else g.tr.parentT.children.Remove(g.tr);
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    foreach (Component c in x.comps) { c.destroyed = true; if (c is MonoBehaviour b) StopRoutines(b); }
                }
            }
            else if (o is Component c && !(c is Transform))
            {
                if (messages && c is MonoBehaviour b && b.awoken && Live(c.go))
                {
                    if (b.en && c.go.activeInHierarchy) Msg(b, "OnDisable");
                    Msg(b, "OnDestroy");
                }
                c.go.comps.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopRoutines(mb);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        // Deep copy: every field of every component, references into the copied hierarchy pointed at the copies
        // (also inside arrays and lists); the copy is a new root object of the scene and gets its messages.
        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (GameObject g in Tree(src))
            {
                map[g] = RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
                foreach (Component c in g.comps) map[c] = RuntimeHelpers.GetUninitializedObject(c.GetType());
            }
            // Every instance field is copied, private and non-serialized ones too, whereas Unity's
            // Instantiate copies only serialized fields. A field holding anything other than an
            // engine Object, an array or a List keeps the same instance in both original and copy.
            foreach (KeyValuePair<object, object> kv in map)
                for (Type t = kv.Key.GetType(); t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Any & ~BindingFlags.Static)) f.SetValue(kv.Value, Map(f.GetValue(kv.Key), map));
            foreach (Component c in map.Values.OfType<Component>()) { c.awoken = c.started = false; c.Cloned(); }
            var root = (GameObject)map[src];
            root.tr.parentT = null;
            root.template = false;
            root.objName = src.objName + "(Clone)";
            roots.Add(root);
            if (root.active) Activate(root, true);
            return (Object)map[original];
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) l.Add(Map(e, map));
                return l;
            }
            return v;
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float delay)
        {
            if (Message(b.GetType(), method) == null) Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + method + " couldn't be called.");
            else invokes.Add((b, method, time + delay));
        }

        internal static void StopRoutines(MonoBehaviour b) { routines.RemoveAll(r => ReferenceEquals(r.owner, b)); }

        // Runs a coroutine to its next yield; a nested IEnumerator runs inside it, a finished one wakes its waiter.
        internal static void Resume(Coroutine co)
        {
            while (true)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    routines.Remove(co);
                    if (co.waiter != null && routines.Contains(co.waiter)) Resume(co.waiter);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); routines.Remove(co); return; }
                if (!routines.Contains(co)) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine c) { if (c.done) continue; c.waiter = co; }
                co.wait = y;
                co.frame = Time.frameCount;
                co.due = y is WaitForSeconds w ? time + w.seconds : 0;
                return;
            }
        }

        // null / 0 / WaitForSeconds: after Update of a later frame; WaitForEndOfFrame: at the frame's end.
        static void Tick(bool endOfFrame)
        {
            foreach (Coroutine co in routines.ToList())
            {
                object w = co.wait;
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : !(w is WaitForEndOfFrame || w is Coroutine) && co.frame < Time.frameCount && (!(w is WaitForSeconds) || time >= co.due);
                if (ready && routines.Contains(co)) Resume(co);
            }
        }
    }
}
