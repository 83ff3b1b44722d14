// Stand-in for UnityEngine.GameObject: components, active state, layer, tag, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene: a Transform plus the components added to it.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal int m_layer;
        internal string m_tag = "Untagged";
        internal bool m_dontDestroyOnLoad;
        Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool live)
        {
            rawName = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            EngineHost.Register(this);
        }

        public Transform transform { get { CheckAlive(); return m_transform; } }

        internal Transform transformRaw { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public int layer
        {
            get { return m_layer; }
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                m_layer = value;
            }
        }

        public string tag
        {
            get { return m_tag; }
            set { m_tag = value ?? "Untagged"; }
        }

        internal bool CompareTag(string tag) { return m_tag == tag; }

        /// <summary>Shortcuts to a component of this object (null when it has none).</summary>
        public Collider collider { get { return GetComponent<Collider>(); } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed) return false;
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Activates or deactivates the object; its behaviours get Awake/OnEnable or OnDisable as their state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            CheckAlive();
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            RefreshTree();
        }

        /// <summary>
        /// Sends Awake/OnEnable/OnDisable to the behaviours of this tree whose running state changed.
        /// </summary>
        internal void RefreshTree()
        {
            if (m_destroyed) return;
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed) mb.Refresh();
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (!child.m_destroyed) child.m_gameObject.RefreshTree();
            }
        }

        internal void NotifyCreated()
        {
            RefreshTree();
        }

        internal Component AddComponentRaw(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            Serializer.FillDefaults(c);
            m_components.Add(c);
            EngineHost.Register(c);
            return c;
        }

        /// <summary>
        /// Adds a component; its Awake and OnEnable run now when the object is active.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            CheckAlive();
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (componentType == typeof(Transform)) return null;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by each RequireComponent is added in this stub. Unity
                // also adds the second and third types the attribute names when they are missing.
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            Component c = AddComponentRaw(componentType);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) mb.Refresh();
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>The first live component whose class has this name.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c.GetType().Name == type) return c;
            }
            return null;
        }

        public Component GetComponentInChildren(Type type)
        {
            List<Component> list = CollectComponents(type, true, false);
            return list.Count > 0 ? list[0] : null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return ToArray<Component>(CollectComponents(type, true, includeInactive), type);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return (T[])(object)ToArray<Component>(CollectComponents(typeof(T), true, includeInactive), typeof(T));
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        internal List<Component> CollectComponents(Type type, bool children, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(this, type, children, includeInactive, list);
            return list;
        }

        static void Collect(GameObject go, Type type, bool children, bool includeInactive, List<Component> list)
        {
            if (go.m_destroyed) return;
            if (children && !includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            if (!children) return;
            foreach (Transform child in go.m_transform.m_children)
            {
                Collect(child.m_gameObject, type, true, includeInactive, list);
            }
        }

        internal static T[] ToArray<T>(List<Component> list, Type elementType)
        {
            Array arr = Array.CreateInstance(elementType, list.Count);
            for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
            return (T[])(object)arr;
        }

        /// <summary>
        /// Calls the method of that name on every behaviour of this object (enabled or not); an inactive object
        /// receives nothing.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            CheckAlive();
            bool received = false;
            foreach (Component c in activeInHierarchy ? m_components.ToArray() : new Component[0])
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                if (Messages.Send(mb, methodName, value, true)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName) { SendMessage(methodName, Messages.NoArgument, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, Messages.NoArgument, options); }

        /// <summary>
        /// An active object by name, or by path ("a/b") from a root object.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject go in EngineHost.LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (parts.Length == 1)
                {
                    if (go.rawName == name) return go;
                    continue;
                }
                if (rooted && go.m_transform.m_parent != null) continue;
                if (go.rawName != parts[parts.Length - 1]) continue;
                Transform t = go.m_transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= (rooted ? 1 : 0); i--)
                {
                    t = t.m_parent;
                    if (t == null || t.m_gameObject.rawName != parts[i]) { match = false; break; }
                }
                if (match) return go;
            }
            return null;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
