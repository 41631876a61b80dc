// Stand-in for the game engine (not the engine itself): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_name;

        public string name
        {
            get { return this is Component c ? c.m_go?.name : m_name; }
            set { if (this is Component c) c.m_go.name = value; else m_name = value; }
        }
        public HideFlags hideFlags { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj, float t = 0f) => EngineHost.AddDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        public static Object Instantiate(Object original) => EngineHost.Instantiate(original);
        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Instantiate(original);

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Active scene objects (and their components, enabled or not).
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject g in EngineHost.objects)
            {
                if (g.asset || !g.activeInHierarchy) continue;
                if (g is T tg) list.Add(tg);
                foreach (Component c in g.components) if (c is T tc) list.Add(tc);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true;
        internal bool asset, held;   // asset: part of a prefab; held: no life cycle (yet)

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_go = this;
            components.Add(m_transform);
            EngineHost.Register(this);
        }

        public Transform transform => m_transform;
        public int layer { get; set; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (m_transform.m_parent is null || m_transform.m_parent.m_go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_active == value || destroyed) return;
            m_active = value;
            RefreshTree();
        }

        internal void RefreshTree()
        {
            foreach (Component c in components.ToArray()) c.Refresh();
            foreach (Transform ch in m_transform.m_children.ToArray()) ch.m_go.RefreshTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(m_transform is RectTransform)) m_transform.ReplaceWith(new RectTransform());
            if (typeof(Transform).IsAssignableFrom(type)) return m_transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
            c.Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }

        // Self included, depth first; only active objects unless includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            foreach (Component c in components) if (c is T t) list.Add(t);
            foreach (Transform ch in m_transform.m_children)
                if (includeInactive || ch.m_go.m_active) ch.m_go.Collect(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // The walk checks every ancestor, active or not, while Unity's GetComponentInParent
            // without includeInactive returns only components on active GameObjects.
            for (Transform t = m_transform; !(t is null); t = t.m_parent)
            {
                T c = t.m_go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null) => EngineHost.SendMessage(this, methodName, value);

        // Active scene objects only.
        public static GameObject Find(string name)
        {
            // A name containing '/' is compared whole against object names here, whereas Unity's
            // GameObject.Find walks such a name as a path through the hierarchy.
            foreach (GameObject g in EngineHost.objects)
                if (!g.asset && g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject => m_go;
        public Transform transform => m_go.m_transform;

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => m_go.SendMessage(methodName, value);

        // Called when the object's activity or the component's enabled state may have changed.
        internal virtual void Refresh() { }
        // Called on a fresh copy made by Instantiate: drops run-time state.
        internal virtual void ResetCopy() { }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; Refresh(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, running, started;   // running: OnEnable called, OnDisable not since

        internal override void Refresh()
        {
            if (destroyed || m_go.held || m_go.destroyed) return;
            bool active = m_go.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                EngineHost.Call(this, "Awake");
                if (destroyed) return;
                active = m_go.activeInHierarchy;
            }
            bool want = active && m_enabled && awoken;
            if (want && !running) { running = true; EngineHost.Call(this, "OnEnable"); }
            else if (!want && running) { running = false; EngineHost.Call(this, "OnDisable"); }
            if (!active) EngineHost.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal bool done;
    }
}
