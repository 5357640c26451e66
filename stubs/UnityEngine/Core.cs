// Stand-in for the game engine's object model: objects, game objects, components, behaviours, coroutines, attributes, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Objects carry a name and a destroyed flag that equality and bool tests read. Each game
    /// object builds its own Transform and keeps a component list. Creation, destruction,
    /// activation, messages, invokes and coroutines are handed to Engine's lists and queues.
    /// </summary>
    public class Object
    {
        internal string objName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.go.objName : objName; }
            set { if (this is Component c) c.go.objName = value; else objName = value; }
        }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        /// <summary>
        /// Compares references only, so a destroyed object's Equals(null) is false here, while
        /// Unity's Equals, like its ==, treats a destroyed object as null.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) { if (!(obj is null) && !Engine.doomed.Contains(obj)) Engine.doomed.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.Kill(obj, true); }
        /// <summary>
        /// Only the one-argument form is here; Unity's overloads that take a parent, or a position
        /// and rotation, are absent.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
        public static T FindObjectOfType<T>() where T : Object { return Engine.Active().OfType<T>().FirstOrDefault(); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool active = true, template;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            objName = name;
            tr = new Transform { go = this };
            comps.Add(tr);
            Engine.roots.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parentT is null || tr.parentT.go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.Activate(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in rc.types) if (t != null && GetComponent(t) is null) AddComponent(t);
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return tr is RectTransform ? tr : tr.Become(new RectTransform());
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour b && Engine.Live(this) && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return comps.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        // Without includeInactive, inactive objects (this one too) are skipped.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<Component>();
            if (includeInactive || activeInHierarchy) Engine.Collect(this, l, includeInactive);
            return l.OfType<T>().ToArray();
        }

        // Active scene objects by name, or by path "a/b".
        public static GameObject Find(string name)
        {
            string[] p = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            foreach (GameObject g in Engine.Active().OfType<Transform>().Select(t => t.go))
            {
                Transform t = g.name == p[0] ? g.tr : null;
                for (int i = 1; i < p.Length && !(t is null); i++) t = t.children.Find(c => c.go.active && c.go.name == p[i]);
                if (!(t is null)) return t.go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

        // After Instantiate copied the fields: stand-ins give the copy its own inner collections.
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        public bool enabled
        {
            get { return en; }
            set
            {
                if (en == value) return;
                en = value;
                if (this is MonoBehaviour b && b.awoken && Engine.Live(go) && go.activeInHierarchy) Engine.Msg(b, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.b, this)); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.routines.Add(co);
            Engine.Resume(co);
            return co;
        }
        public void StopAllCoroutines() { Engine.StopRoutines(this); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal double due;
        internal bool done;
        internal Coroutine waiter;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type[] types;
        /// <summary>
        /// One type per attribute here; Unity's RequireComponent also has constructors taking two
        /// or three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write(Text(message)); }
        public static void LogError(object message) { Engine.Write("ERROR: " + Text(message)); }
        public static void LogException(Exception exception) { Engine.Write("ERROR: " + exception); }
        static string Text(object m) { return m == null ? "Null" : m.ToString(); }
    }
}
