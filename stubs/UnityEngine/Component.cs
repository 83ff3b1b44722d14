// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: the owner object, its transform, lookups and enabled.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { CheckAlive(); return m_gameObject; } }

        public Transform transform { get { CheckAlive(); return m_gameObject.transform; } }

        public override string name
        {
            get { CheckAlive(); return m_gameObject.name; }
            set { CheckAlive(); m_gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        /// <summary>Shortcuts to a component of the same object (null when it has none).</summary>
        public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
        public Camera camera { get { return gameObject.GetComponent<Camera>(); } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type t) { return gameObject.GetComponentsInChildren(t); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                // Only a MonoBehaviour gets a Refresh when the flag changes; other behaviours here
                // just store it, while in Unity disabling a Camera, for one, stops its rendering.
                if (mb != null && !m_destroyed) mb.Refresh();
            }
        }
    }
}
