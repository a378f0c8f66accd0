// Stand-in for Unity's Object, GameObject, Component and Behaviour.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;
        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Only prefab assets from Resources.Load can be cloned here; Unity's Instantiate copies
        /// any object, scene objects included.
        /// </summary>
        public static Object Instantiate(Object original) { return Prefabs.Instantiate(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Prefabs.Instantiate(original); }
        public static void DestroyImmediate(Object obj) { EngineHost.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the hierarchy's root, so a child keeps its whole tree; Unity only honors this
            // call for root objects.
            if (go != null) go.transform.Root.gameObject.keep = true;
        }
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep, dying;
        internal JObject prefab;          // set on a prefab asset from Resources.Load: not in the scene
        bool _active = true;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!asset) EngineHost.objects.Add(this);
        }

        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return _active && prefab == null && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (_active == value) return;
            // Activation only awakens components not yet awoken; Unity also sends OnEnable and
            // OnDisable.
            _active = value;
            if (activeInHierarchy) EngineHost.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && EngineHost.building == 0) EngineHost.Awake(c);
            return c;
        }
        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public void SendMessage(string methodName, object value = null)
        {
            // A message nobody handles is silently dropped; Unity by default logs a
            // missing-receiver error.
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed) continue;
                var m = EngineHost.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                EngineHost.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }
        public static GameObject Find(string name)
        {
            // Compares whole names only; Unity's Find also accepts a slash-separated hierarchy
            // path.
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started, dying;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }
}
