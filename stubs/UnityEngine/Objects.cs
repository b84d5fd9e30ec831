// Stands in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if ((object)b == null) return !Alive(a);
            if ((object)a == null) return !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        internal object Copy() => MemberwiseClone();

        /// <summary>
        /// Only a GameObject can be cloned, because the argument is cast to GameObject; passing a
        /// component throws InvalidCastException. Unity also accepts a component and returns that
        /// component's clone.
        /// </summary>
        public static Object Instantiate(Object original) => Cloner.Clone((GameObject)original);
        /// <summary>
        /// Removal happens at once, unlike Unity, which destroys at the end of the current frame.
        /// Code later in the same frame therefore already sees the object as gone.
        /// </summary>
        public static void Destroy(Object o) => DestroyImmediate(o);
        public static void DestroyImmediate(Object o)
        {
            if (o is GameObject go) Host.Destroy(go);
            else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
        }
        public static void DontDestroyOnLoad(Object o) => (o as GameObject ?? ((Component)o).gameObject).transform.Root.gameObject.keep = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep, prefab;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && !transform.Root.gameObject.prefab;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Host.Tree(this).Where(g => g.activeInHierarchy).ToList();
            active = value;
            if (!InScene || Host.building) return;
            if (value) Host.Activate(Host.Tree(this).Where(g => g.activeInHierarchy && !before.Contains(g)));
            else foreach (var g in before) Host.Deactivate(g);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c;
            try { Screen.constructing = true; c = new T { gameObject = this }; }
            finally { Screen.constructing = false; }
            components.Add(c);
            if (InScene && !Host.building && activeInHierarchy && c is Behaviour b) Host.Wake(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public IEnumerable<Component> Components => components;

        /// <summary>
        /// Any tag is searched, and a tag with no match gives null. Unity throws when the tag is
        /// not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.objects.FirstOrDefault(g => g.tag == tag && g.InScene && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>()
        {
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var child in transform.children)
            {
                if (!child.gameObject.activeSelf) continue;
                c = child.GetComponentInChildren<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();

        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started;
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!awoken || !gameObject.activeInHierarchy || !gameObject.InScene) return;
                Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Routine> routines = new List<Routine>();

        /// <summary>
        /// Both overloads return void. In Unity, StartCoroutine returns a Coroutine that can be
        /// yielded on or passed to StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);

        public void StartCoroutine(string methodName) =>
            StartRoutine((IEnumerator)Host.Find(GetType(), methodName, 0).Invoke(this, null), methodName);

        public void StopCoroutine(string methodName)
        {
            foreach (var r in routines.Where(r => r.name == methodName)) r.done = true;
        }

        void StartRoutine(IEnumerator it, string name)
        {
            var r = new Routine { it = it, name = name };
            routines.Add(r);
            Host.Step(this, r);
        }

        internal override void Cloned() { routines = new List<Routine>(); awoken = started = false; }
    }

    internal class Routine
    {
        public IEnumerator it;
        public string name;
        public object wait;
        public float until;
        public int frame;
        public bool done;

        public bool Ready
        {
            get
            {
                if (frame >= Host.frame) return false;
                if (wait is WaitForSeconds) return Time.time >= until - 1e-4f;
                if (wait is AsyncOperation op) return op.isDone;
                if (wait is WWW www) return www.Finish();
                return true;
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform Root => _parent == null ? this : _parent.Root;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                var p = position; var r = rotation;
                SetParent(value);
                position = p; rotation = r;
            }
        }

        internal void SetParent(Transform value)
        {
            _parent?.children.Remove(this);
            _parent = value;
            _parent?.children.Add(this);
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return _parent == null ? q : _parent.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            var q = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
        public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position, Vector3.up);
        public void LookAt(Transform target) => LookAt(target.position);
    }
}
