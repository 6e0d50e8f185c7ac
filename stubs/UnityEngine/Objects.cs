// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public int GetInstanceID() => id;

        public static void Destroy(Object obj) { if (obj is not null && !obj.destroyed) Engine.destroyQueue.Add(obj); }
        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent);

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u ? this == u : o is null && this == null;
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().Name})";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, dying, activeH;
        bool m_Active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            components.Add(new Transform { go = this });
            activeH = !asset;
            if (!asset) Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => activeH;

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            RefreshActive();
        }

        /// <summary>Recomputes activeInHierarchy down the hierarchy and sends Awake/OnEnable/OnDisable.</summary>
        internal void RefreshActive()
        {
            var p = transform.parent;
            bool now = !asset && !dying && !destroyed && m_Active && (p is null || p.go.activeH);
            if (now == activeH) return;
            activeH = now;
            foreach (var c in components.ToArray())
            {
                if (activeH != now) return;
                if (now && c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Engine.Send(mb, "Awake"); }
                if (c is Behaviour b) b.UpdateState();
                if (!now && c is MonoBehaviour m) Engine.StopCoroutines(m);
            }
            foreach (Transform child in transform.children.ToArray()) child.go.RefreshActive();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (RectTransform.Needs(type) && transform.GetType() == typeof(Transform)) transform.SwapToRect();
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeH && c is MonoBehaviour mb) { mb.awoken = true; Engine.Send(mb, "Awake"); }
            if (c is Behaviour b) b.UpdateState();
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (c is Collider col) Engine.colliders.Add(col);
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
                if (t.go.activeH && t.go.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool isOn, started, queued;

        public bool enabled { get => m_Enabled; set { m_Enabled = value; UpdateState(); } }

        /// <summary>Sends OnEnable (queueing Start) or OnDisable when the effective state changes.</summary>
        internal void UpdateState()
        {
            bool now = m_Enabled && !destroyed && go.activeH && (this is not MonoBehaviour mb || mb.awoken);
            if (now == isOn) return;
            isOn = now;
            if (this is not MonoBehaviour m) return;
            if (now && !started && !queued) { queued = true; Engine.startQueue.Add(m); }
            Engine.Send(m, now ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => Create(type, null);

        internal static ScriptableObject Create(Type type, string json)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            if (json != null) JsonUtility.FromJsonOverwrite(json, so);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }
    }

    /// <summary>Instantiate: copies a hierarchy and the serialized fields of its components.</summary>
    static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject or a Component can be copied here. Any other Object, such as a
            // ScriptableObject, fails this cast with an InvalidCastException, while Unity's
            // Instantiate copies it.
            var root = original as GameObject ?? ((Component)(Object)original).go;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(root, map);
            foreach (var pair in map)
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            copy.name = root.name + "(Clone)";
            var t = copy.transform;
            if (parent is not null) t.SetParent(parent, false);
            else { t.position = root.transform.position; t.rotation = root.transform.rotation; }
            copy.RefreshActive();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            copy.activeH = false;
            if (!src.activeSelf) copy.SetActive(false);
            if (src.transform is RectTransform) copy.transform.SwapToRect();
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (var c in src.components)
                if (c is not Transform)
                {
                    var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(cc);
                    map[c] = cc;
                }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.go, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// The fields Unity serializes: public or [SerializeField], not [NonSerialized] or readonly, of a
        /// serializable type, declared below Object.
        /// </summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            // A field that is a jagged or multidimensional array, or a List of arrays or Lists,
            // passes the Serializable test and is kept here, though Unity serializes none of
            // these.
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        /// <summary>Primitives, enums, strings, Objects, [Serializable] types of the game and engine, and arrays or Lists of them.</summary>
        internal static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? Serializable(t.GetElementType())
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Serializable(t.GetGenericArguments()[0])
            : t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // A null string, array, List or serializable class stays null in the copy, whereas
            // Unity's serializer fills such fields with an empty string, an empty array or List,
            // or a new instance.
            if (v is null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) nl.Add(CopyValue(e, map));
                return nl;
            }
            var copy = RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
