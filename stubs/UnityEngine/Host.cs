// Stands in for Unity's player: scene loading, the frame loop, messages, coroutines and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameStep = 0.02f;
        public static TextWriter Out = Console.Out;
        public static bool Quitted;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        internal static int frame;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingLoad;
        static AsyncOperation pendingOp;

        public static IEnumerable<GameObject> Objects => objects.Where(g => g.InScene).ToList();

        public static void Register(string scene, Action build) => scenes[scene] = build;

        public static void Reset()
        {
            foreach (var c in objects.SelectMany(g => g.components)) c.destroyed = c.gameObject.destroyed = true;
            objects.Clear();
            Quitted = false;
            pendingLoad = null;
            Time.time = 0;
            Time.timeScale = 1;
            Input.Held = false;
            Input.Key = KeyCode.None;
            Input.acceleration = Input.mousePosition = Vector3.zero;
            AudioListener.volume = 1;
            Physics.touching.Clear();
            // Seeds Random with 0 so every run repeats the same numbers. Unity instead seeds its
            // generator differently at each startup.
            Random.Generator = new System.Random(0);
        }

        public static void Prefab(GameObject root)
        {
            root.prefab = true;
            foreach (var g in Tree(root)) objects.Remove(g);
        }

        public static void Load(string name)
        {
            foreach (var g in objects.Where(g => g.InScene && g.transform.parent == null && !g.keep).ToList()) Destroy(g);
            Application.loadedLevelName = name;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            Activate(objects.ToList());
        }

        internal static void LoadAsync(string name, AsyncOperation op) { pendingLoad = name; pendingOp = op; }

        public static void Frame()
        {
            frame++;
            Input.down = Input.Held && !Input.wasHeld;
            // deltaTime is fixed at 0.02 times timeScale, and FixedUpdate runs exactly once per
            // frame. Unity instead measures real frame time and may run FixedUpdate zero or
            // several times in a frame.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            for (var pending = Pending(); pending.Count > 0; pending = Pending())
                foreach (var b in pending) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics.Step();
            }
            Each("Update");
            foreach (var mb in Live().OfType<MonoBehaviour>())
            {
                foreach (var r in mb.routines.ToList())
                    if (!r.done && r.Ready && mb.gameObject.activeInHierarchy) Step(mb, r);
                mb.routines.RemoveAll(r => r.done);
            }
            Each("LateUpdate");
            // An asynchronous load finishes at the end of the very next frame, whereas Unity takes
            // as many frames as the loading needs.
            if (pendingLoad != null)
            {
                var name = pendingLoad;
                pendingLoad = null;
                Load(name);
                pendingOp.isDone = true;
            }
            Input.wasHeld = Input.Held;
            Input.Key = KeyCode.None;
        }

        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / FrameStep) && !Quitted; i++) Frame();
        }

        static List<Behaviour> Live() => objects.Where(g => g.InScene && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        static List<Behaviour> Pending() => Live().Where(b => b is MonoBehaviour && b.enabled && !b.started).ToList();

        static void Each(string message)
        {
            foreach (var b in Live())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, message);
        }

        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void Wake(Behaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
            if (b.isActiveAndEnabled) Send(b, "OnEnable");
        }

        internal static void Activate(IEnumerable<GameObject> gos)
        {
            foreach (var g in gos.ToList())
                foreach (var b in g.components.OfType<Behaviour>().ToList())
                {
                    if (!g.activeInHierarchy || g.destroyed) break;
                    if (!b.awoken) Wake(b);
                    else if (b.enabled) Send(b, "OnEnable");
                }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var b in g.components.OfType<Behaviour>().ToList())
            {
                if (b.awoken && b.enabled) Send(b, "OnDisable");
                if (b is MonoBehaviour mb) { foreach (var r in mb.routines) r.done = true; }
            }
        }

        /// <summary>
        /// Objects are removed at once and receive no OnDestroy message. Unity, by contrast, calls
        /// OnDestroy on destroyed scripts whose Awake has run.
        /// </summary>
        internal static void Destroy(GameObject go)
        {
            if (go.destroyed) return;
            var tree = Tree(go).ToList();
            if (go.InScene && !building)
                foreach (var g in tree.Where(g => g.activeInHierarchy)) Deactivate(g);
            foreach (var g in tree)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            go.transform.SetParent(null);
        }

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            return methods[key] = found;
        }

        public static void Send(Component c, string message, params object[] args)
        {
            var m = Find(c.GetType(), message, args.Length);
            if (m == null || m.DeclaringType.Assembly == typeof(Host).Assembly) return;
            // A failing message is reported through Debug.Log with only the first line of the
            // stack trace. Unity instead logs the exception as an error with the full trace.
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(c, message, e.InnerException); }
        }

        public static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) Send(c, message, args);
        }

        public static bool Click(GameObject go, string method, string arg)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>())
            {
                var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
                if (m == null || m.GetParameters().Length > 1) continue;
                var ps = m.GetParameters();
                var args = ps.Length == 0 ? new object[0] : new[] { Convert.ChangeType(arg, ps[0].ParameterType) };
                try { m.Invoke(c, args); }
                catch (TargetInvocationException e) { Report(c, method, e.InnerException); }
                return true;
            }
            return false;
        }

        static void Report(Component c, string where, Exception e)
        {
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.Log(string.Format("Exception in {0}.{1}: {2}: {3} {4}", c.GetType().Name, where, e.GetType().Name, e.Message, at));
        }

        internal static void Step(MonoBehaviour mb, Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) { r.done = true; return; }
            }
            catch (Exception e)
            {
                r.done = true;
                Report(mb, r.name ?? r.it.GetType().Name, e);
                return;
            }
            r.wait = r.it.Current;
            r.frame = frame;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
        }
    }

    static class Cloner
    {
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Type[] engineBases = { typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        public static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var copies = new List<Component>();
            var root = CloneTree(original, null, map, copies);
            root.name += "(Clone)";
            foreach (var c in copies) RemapFields(c, map);
            if (!Host.building) Host.Activate(Host.Tree(root).Where(g => g.activeInHierarchy));
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> copies)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            t.SetParent(parent);
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)c.Copy();
                copy.gameObject = go;
                copy.Cloned();
                go.components.Add(copy);
                map[c] = copy;
                copies.Add(copy);
            }
            foreach (var child in src.transform.children.ToList()) CloneTree(child.gameObject, t, map, copies);
            return go;
        }

        static void RemapFields(object obj, Dictionary<object, object> map)
        {
            for (var t = obj.GetType(); !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(obj, Remap(f.GetValue(obj), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(Remap(e, map));
                return copy;
            }
            if (t.Assembly == typeof(object).Assembly) return v;
            if (t.IsValueType) { RemapFields(v, map); return v; }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return v;
            var clone = memberwise.Invoke(v, null);
            RemapFields(clone, map);
            return clone;
        }
    }
}
