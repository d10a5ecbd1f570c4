// Stand-in for the Unity engine (plain): objects, components, scripts, coroutines and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public class ExecuteInEditMode : Attribute { }
    public class SerializeField : Attribute { }
    public class RequireComponent : Attribute { internal Type type; public RequireComponent(Type requiredComponent) => type = requiredComponent; }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string nm;
        public virtual string name { get => nm; set => nm = value; }
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => b is null ? Dead(a) : a is null ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public static void Destroy(Object obj, float t = 0) => PlayerLoop.Destroy(obj, t);
        public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.comps.OfType<T>().Where(c => !c.destroyed && (c as Component).go.activeInHierarchy).ToArray();
        public static T Instantiate<T>(T original) where T : Object => Cloner.Make(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Make(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Cloner.Make(original, null, t => { t.position = position; t.rotation = rotation; });
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> comps = new();
        [NonSerialized] internal bool self = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { this.name = name; PlayerLoop.objects.Add(this); transform = (Transform)Add(typeof(Transform)); }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.p is null || transform.p.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy; self = value;
            if (was != activeInHierarchy) PlayerLoop.Changed(this, !was);
        }
        internal Component Add(Type t) { var c = (Component)Activator.CreateInstance(t, true); c.go = this; comps.Add(c); PlayerLoop.comps.Add(c); return c; }
        public T AddComponent<T>() where T : Component => (T)Attach(typeof(T));
        Component Attach(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (!comps.Any(r.type.IsInstanceOfType)) Attach(r.type);
            var c = Add(t); if (activeInHierarchy) PlayerLoop.Changed(this, true); return c;
        }
        internal List<GameObject> Tree() { var l = new List<GameObject> { this }; foreach (var k in transform.kids) l.AddRange(k.gameObject.Tree()); return l; }
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
        public T GetComponentInParent<T>() { for (var t = transform; t is object; t = t.p) foreach (var c in t.gameObject.comps) if (c is T r) return r; return default; }
        internal void Send(string method, object value, SendMessageOptions o, bool broadcast)
        {
            bool got = false;
            foreach (var g in broadcast ? Tree().Where(g => g.activeInHierarchy).ToList() : new List<GameObject> { this })
                foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray()) got |= PlayerLoop.Call(m, method, value);
            if (!got && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
        }
        public void SendMessage(string m, object v = null, SendMessageOptions o = 0) => Send(m, v, o, false);
        public void SendMessage(string m, SendMessageOptions o) => Send(m, null, o, false);
        public void BroadcastMessage(string m, object v = null, SendMessageOptions o = 0) => Send(m, v, o, true);
        public void BroadcastMessage(string m, SendMessageOptions o) => Send(m, null, o, true);
        /// <summary>
        /// A name is matched whole against every active object, so a path such as "a/b" finds
        /// nothing here, unlike Unity, which walks the hierarchy by path.
        /// </summary>
        public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go; public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string m, object v = null, SendMessageOptions o = 0) => go.Send(m, v, o, false);
        public void SendMessage(string m, SendMessageOptions o) => go.Send(m, null, o, false);
        public void BroadcastMessage(string m, object v = null, SendMessageOptions o = 0) => go.Send(m, v, o, true);
        public void BroadcastMessage(string m, SendMessageOptions o) => go.Send(m, null, o, true);
    }

    public class Behaviour : Component
    {
        bool en = true;
        public bool enabled { get => en; set { en = value; (this as MonoBehaviour)?.Sync(); } }
        public bool isActiveAndEnabled => en && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, on;
        internal void Sync() { bool w = awoken && enabled && go.activeInHierarchy; if (w != on) { on = w; PlayerLoop.Call(this, w ? "OnEnable" : "OnDisable"); } }
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.Start(this, routine);
        public void StopAllCoroutines() => PlayerLoop.Stop(this);
    }

    public class Coroutine { internal MonoBehaviour owner; internal IEnumerator e; internal double wake; internal int frame; }
    public class WaitForSeconds { internal float t; public WaitForSeconds(float seconds) => t = seconds; }

    public class Transform : Component
    {
        [NonSerialized] internal Transform p;
        [NonSerialized] internal readonly List<Transform> kids = new();
        Vector3 lp, ls = Vector3.one; Quaternion lr = Quaternion.identity;
        public Transform parent { get => p; set => SetParent(value); }
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 wp = position; Quaternion wr = rotation; bool was = go.activeInHierarchy;
            p?.kids.Remove(this); p = parent; p?.kids.Add(this);
            if (worldPositionStays) { position = wp; Rot(wr); }
            if (was != go.activeInHierarchy) PlayerLoop.Changed(go, !was);
        }
        public Vector3 position
        {
            get => p is null ? lp : p.position + p.rotation * Vector3.Scale(p.lossyScale, lp);
            set
            {
                if (p is null) { lp = value; return; }
                Vector3 d = Quaternion.Inverse(p.rotation) * (value - p.position), s = p.lossyScale;
                lp = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion rotation { get => p is null ? lr : p.rotation * lr; set { Rot(value); Follow(); } }
        public Vector3 right => rotation * Vector3.right;
        public Quaternion localRotation { get => lr; set { lr = value; Follow(); } }
        internal void Rot(Quaternion q) => lr = p is null ? q : Quaternion.Inverse(p.rotation) * q;
        void Follow() { var rb = go.GetComponent<Rigidbody2D>(); if (rb is object) { float z = rotation.eulerAngles.z; rb.rot = z > 180 ? z - 360 : z; } }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
        /// <summary>
        /// Only direct children are matched by their plain name, unlike Unity, which also takes a
        /// path through several levels such as "a/b".
        /// </summary>
        public Transform Find(string n) => kids.FirstOrDefault(k => k.name == n);
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
    }

    static class Cloner
    {
        static readonly Assembly stub = typeof(Object).Assembly;
        internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Make<T>(T original, Transform parent, Action<Transform> place) where T : Object
        {
            var map = new Dictionary<object, object>();
            var src = original as GameObject ?? (original as Component).go;
            var root = Copy(src, map, null);
            root.name = src.name + "(Clone)";
            foreach (var p in map) if (p.Key is Component) Fields(p.Key, p.Value, map);
            if (parent is object) root.transform.SetParent(parent, false);
            place?.Invoke(root.transform);
            root.SetActive(src.activeSelf);
            return (T)map[original];
        }
        static GameObject Copy(GameObject g, Dictionary<object, object> map, Transform parent)
        {
            var c = new GameObject(g.name) { tag = g.tag, layer = g.layer, self = parent is object && g.self };
            if (parent is object) { c.transform.p = parent; parent.kids.Add(c.transform); }
            map[g] = c; map[g.transform] = c.transform;
            foreach (var k in g.comps) if (!(k is Transform)) map[k] = c.Add(k.GetType());
            foreach (var k in g.transform.kids) Copy(k.gameObject, map, c.transform);
            return c;
        }
        static void Fields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t is object; t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (t.Assembly == stub || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
            if (v is Array a) { a = (Array)a.Clone(); for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i); return a; }
            var t = v?.GetType();
            // Types from the core library are returned as they are, so a List or other collection
            // field on a clone shares the same instance with the source, unlike Unity, which gives
            // the clone its own copy of a serialized list.
            if (t is null || !t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return v;
            var n = Activator.CreateInstance(t, true); Fields(v, n, map); return n;
        }
    }

    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Component> comps = new();
        static readonly List<Coroutine> routines = new();
        static readonly Dictionary<Object, double> doomed = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        internal static int frame;
        static double Now => frame * 0.02d;

        public static void Reset()
        {
            foreach (var o in objects) o.destroyed = true;
            foreach (var c in comps) c.destroyed = true;
            objects.Clear(); comps.Clear(); routines.Clear(); doomed.Clear(); Physics2D.contacts.Clear(); Input.Clear(true);
            EventSystems.EventSystem.current.pointerOverGameObject = false; frame = 0;
        }

        public static void RunFrame()
        {
            frame++;
            foreach (var m in Scripts()) Begin(m);
            // FixedUpdate runs exactly once per frame, just before the physics step, unlike Unity,
            // which runs it zero or more times per frame depending on elapsed time.
            foreach (var m in Scripts()) { Begin(m); if (m.on) Call(m, "FixedUpdate"); }
            Physics2D.Step();
            foreach (var m in Scripts()) { Begin(m); if (m.on) Call(m, "Update"); }
            foreach (var c in routines.ToArray()) if (routines.Contains(c) && frame > c.frame && Now >= c.wake - 1e-6) Step(c);
            foreach (var d in doomed.Where(d => d.Value <= Now + 1e-6).ToArray()) { doomed.Remove(d.Key); Kill(d.Key); }
            objects.RemoveAll(o => o.destroyed); comps.RemoveAll(c => c.destroyed);
            Input.Clear(false);
        }
        static MonoBehaviour[] Scripts() => comps.OfType<MonoBehaviour>().ToArray();
        static void Begin(MonoBehaviour m) { if (!m.started && m.on) { m.started = true; Call(m, "Start"); } }

        internal static bool Call(MonoBehaviour m, string name, object arg = null)
        {
            if (!methods.TryGetValue((m.GetType(), name), out var mi))
            {
                for (var t = m.GetType(); mi is null && t != typeof(MonoBehaviour); t = t.BaseType)
                    mi = t.GetMethods(Cloner.All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length < 2);
                methods[(m.GetType(), name)] = mi;
            }
            if (mi is null) return false;
            try { mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e) { Debug.LogError((e as TargetInvocationException)?.InnerException ?? e); }
            return true;
        }

        internal static void Changed(GameObject g, bool on)
        {
            if (on != g.activeInHierarchy) return;
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
            {
                if (on && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
                m.Sync();
            }
            if (!on) routines.RemoveAll(r => r.owner.go == g);
            // Visibility follows activation only, unlike Unity, which sends OnBecameVisible and
            // OnBecameInvisible when any camera starts or stops seeing the renderer.
            foreach (var r in g.comps.OfType<Renderer>().ToArray())
                if (r.vis != on) { r.vis = on; g.Send(on ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver, false); }
            foreach (var k in g.transform.kids.ToArray()) if (k.gameObject.self) Changed(k.gameObject, on);
        }

        internal static Coroutine Start(MonoBehaviour m, IEnumerator e)
        {
            if (!m.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started: " + m.name + " is inactive"); return null; }
            var c = new Coroutine { owner = m, e = e };
            routines.Add(c); Step(c); return c;
        }
        internal static void Stop(MonoBehaviour m) => routines.RemoveAll(r => r.owner == m);
        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.e.MoveNext(); } catch (Exception x) { Debug.LogError(x); more = false; }
            if (!more) { routines.Remove(c); return; }
            // Any yielded value other than WaitForSeconds, including a nested IEnumerator or
            // Coroutine, only makes the routine resume on a later frame, unlike Unity, which waits
            // for the nested routine to finish.
            c.frame = frame; c.wake = c.e.Current is WaitForSeconds w ? Now + w.t : 0;
        }

        internal static void Destroy(Object o, float t)
        {
            double due = t <= 0 ? -1 : Now + t;
            if (!doomed.TryGetValue(o, out var d) || due < d) doomed[o] = due;
        }
        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) { g.self = false; Changed(g, false); }
                g.self = false;
                g.transform.p?.kids.Remove(g.transform);
                foreach (var x in g.Tree()) { x.destroyed = true; foreach (var k in x.comps) k.destroyed = true; }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour m) { m.enabled = false; Stop(m); }
                c.go.comps.Remove(c);
            }
            o.destroyed = true;
        }
    }
}
