// Stand-in for the game engine: objects, hierarchy, components and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's object model: objects count as equal to null once their destroyed flag
    /// is set, a GameObject owns a component list whose first entry is its transform, and
    /// transforms keep the parent and child lists that form the hierarchy. Engine sends life-cycle
    /// messages such as Awake, OnEnable, Start, Update and OnDestroy by looking them up by name
    /// through reflection. It wakes or sleeps whole subtrees whenever activation or parenting
    /// changes which objects are active in the hierarchy. The host must call Engine.Frame to
    /// advance time and run a frame, and Engine.Reset clears the shared lists between runs.
    /// Instantiate rebuilds a tree through Cloner and then copies serialized fields, remapping
    /// references that point into the tree.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Copies the whole object tree; references inside the tree point at the copy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Cloner.CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c)
                    Cloner.CopyFields(c, (Component)pair.Value, map);
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        /// <summary>
        /// Destroys at once, unlike Unity, where Destroy waits until the end of the current frame.
        /// So here the object already compares equal to null, and its OnDisable and OnDestroy have
        /// run, before this call returns.
        /// </summary>
        public static void Destroy(Object o) { DestroyImmediate(o); }

        public static void DestroyImmediate(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyImmediate(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                go.transform.SetParentInternal(null);
                go.destroyed = true;
                Engine.objects.Remove(go);
            }
            else if (o is Component c && !(o is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (active && c is Behaviour b && b.enabled && c.awoken) Engine.Call(c, "OnDisable");
            if (c.awoken) Engine.Call(c, "OnDestroy");
            Engine.StopRoutines(c);
            c.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject here gets a RectTransform, so the casts to RectTransform in Cloner
            // hold. In Unity a new GameObject gets a plain Transform, and only UI objects have a
            // RectTransform.
            transform = new RectTransform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        internal void SetActiveFlag(bool value) { active = value; }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            var before = was ? null : Subtree().Where(g => !g.activeInHierarchy).ToList();
            var oldActive = was ? Subtree().Where(g => g.activeInHierarchy).ToList() : null;
            active = value;
            if (!was && activeInHierarchy) Engine.Wake(before);
            else if (was && !activeInHierarchy) Engine.Sleep(oldActive);
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform t in list[i].transform) list.Add(t.gameObject);
            return list;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillNulls(c, 0);
            Attach(c);
            if (activeInHierarchy) Engine.Wake(new List<GameObject> { this });
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        /// <summary>Without includeInactive, only objects active themselves and below active ones, from this one down.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || active)
            {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (awoken && go.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopRoutines(this); }
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, time = Time.time + time }); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        /// <summary>World position: the parents' positions and scales applied (rotation is left out).</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            var moved = gameObject.Subtree();
            var wasActive = moved.Where(g => g.activeInHierarchy).ToList();
            var wasInactive = moved.Where(g => !g.activeInHierarchy).ToList();
            SetParentInternal(newParent);
            if (worldPositionStays) position = world;
            Engine.Sleep(wasActive.Where(g => !g.activeInHierarchy).ToList());
            Engine.Wake(wasInactive.Where(g => g.activeInHierarchy).ToList());
        }

        internal void SetParentInternal(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        /// <summary>
        /// Root objects report index 0, and SetSiblingIndex leaves them unmoved. In Unity, roots
        /// have an order among the scene's root objects that these calls read and change.
        /// </summary>
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            var list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        /// <summary>
        /// Turns by the vector's length in degrees about its direction, which matches Unity only
        /// for a rotation about one axis. Unity applies the three values as Euler angles about z, x
        /// and y in turn.
        /// </summary>
        public void Rotate(Vector3 eulers) { Rotate(eulers.normalized, eulers.magnitude); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
        internal Coroutine waitFor;
        internal int frame;
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    /// <summary>The engine's part: life-cycle calls by name, coroutines, invokes and the frame.</summary>
    public static class Engine
    {
        internal struct Pending { public MonoBehaviour owner; public string method; public float time; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        internal static void Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), name, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Wake(List<GameObject> list)
        {
            foreach (GameObject g in list)
                foreach (Component c in g.components.ToList())
                {
                    if (c.destroyed || !g.activeInHierarchy) continue;
                    if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
                    if (c is Behaviour b && b.enabled && !c.destroyed && g.activeInHierarchy) Call(c, "OnEnable");
                }
        }

        internal static void Sleep(List<GameObject> list)
        {
            foreach (GameObject g in list)
                foreach (Component c in g.components.ToList())
                {
                    if (c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable");
                    StopRoutines(c);
                }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, frame = Time.frameCount };
            co.stack.Push(routine);
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutines(Component owner)
        {
            foreach (Coroutine co in routines.Where(r => r.owner == (object)owner)) co.done = true;
            routines.RemoveAll(r => r.done);
        }

        static void Step(Coroutine co)
        {
            if (Time.time < co.waitUntil || (co.waitFor != null && !co.waitFor.done)) return;
            co.waitFor = null;
            try
            {
                while (co.stack.Count > 0 && !co.done)
                {
                    IEnumerator top = co.stack.Peek();
                    if (!top.MoveNext()) { co.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is WaitForSeconds w) { co.waitUntil = Time.time + w.seconds; return; }
                    if (y is Coroutine c) { co.waitFor = c; return; }
                    if (y is IEnumerator e) { co.stack.Push(e); continue; }
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            co.done = true;
        }

        static IEnumerable<Behaviour> Live()
        {
            return objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<Behaviour>();
        }

        /// <summary>Runs one frame: Start where due, Update, invokes, coroutines, LateUpdate, OnGUI.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            foreach (Behaviour b in Live().Where(b => b.enabled && !b.started).ToList())
                if (!b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in Live().ToList())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (Pending p in invokes.Where(p => p.time <= Time.time).ToList())
            {
                invokes.Remove(p);
                if (p.owner != null) Call(p.owner, p.method);
            }
            foreach (Coroutine co in routines.ToList())
                if (!co.done && co.frame != Time.frameCount) Step(co);
            routines.RemoveAll(r => r.done);
            foreach (Behaviour b in Live().ToList())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, once for
            // layout and once for repaint, plus once per input event.
            foreach (Behaviour b in Live().ToList())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, "OnGUI");
            GUI.EndFrame();
        }

        /// <summary>The app going to the background (true) or coming back (false).</summary>
        public static void ApplicationPause(bool pause)
        {
            foreach (Behaviour b in Live().ToList())
                if (!b.destroyed && b.isActiveAndEnabled) Call(b, "OnApplicationPause", pause);
        }

        /// <summary>Unloads the scene: every object is destroyed and saved preferences are read again.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) if (g.transform.parent == null) Object.DestroyImmediate(g);
            routines.Clear();
            invokes.Clear();
            PlayerPrefs.Unload();
        }
    }

    /// <summary>Instantiate's copy of a tree, and the serializer's rule that fields are never left null.</summary>
    static class Cloner
    {
        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        internal static void FillNulls(object o, int depth)
        {
            foreach (FieldInfo f in Serialized(o.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) != null) continue;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (depth < 3 && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                         && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(t);
                    FillNulls(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActiveFlag(parent != null && source.activeSelf);
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.SetParentInternal(parent);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (Transform child in from) CloneTree(child.gameObject, to, map);
            return copy;
        }

        internal static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialized(from.GetType()))
                f.SetValue(to, Remap(f.GetValue(from), map));
        }

        internal static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Events.UnityEventBase e) return e.Copy(x => Remap(x, map));
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) copy.Add(Remap(x, map));
                return copy;
            }
            return v;
        }
    }
}
