// Stand-in for UnityEngine.Object: names, the "destroyed equals null" rule, Destroy, Instantiate, FindObjectOfType(s), DontDestroyOnLoad; and the engine's serializer defaults for new scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        static int s_nextId = 1;

        string m_name;
        int m_instanceId;
        internal bool m_destroyed;
        internal HideFlags m_hideFlags;

        public Object()
        {
            m_instanceId = s_nextId++;
            m_name = string.Empty;
        }

        public virtual string name
        {
            get { CheckAlive(); return m_name; }
            set { CheckAlive(); m_name = value; }
        }

        public HideFlags hideFlags { get { return m_hideFlags; } set { m_hideFlags = value; } }

        internal void CheckAlive()
        {
            if (m_destroyed)
            {
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            }
        }

        internal string rawName { get { return m_name; } set { m_name = value; } }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_instanceId = s_nextId++;
            return copy;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x);
            bool yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return this == o;
        }

        public override int GetHashCode() { return m_instanceId; }

        public override string ToString()
        {
            if (m_destroyed) return "null";
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>
        /// Removes the object at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            EngineHost.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            EngineHost.DestroyNow(obj);
        }

        /// <summary>
        /// Marks the object's root as kept when a level loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        /// <summary>
        /// The first live, active object of the type (a component of an active object, enabled or not).
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = EngineHost.FindAll(type, false);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>
        /// Every live, active object of the type (components of active objects, enabled or not). The array has the
        /// element type asked for.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = EngineHost.FindAll(type, false);
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Clone(original);
        }
    }

    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// Only these four members exist in this stub. Unity's HideFlags also has DontSave,
        /// DontSaveInEditor, NotEditable, DontSaveInBuild and DontUnloadUnusedAsset.
        /// </summary>
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        HideAndDontSave = 61
    }

    /// <summary>
    /// Thrown when a destroyed object is used.
    /// </summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    /// <summary>
    /// Copies an object tree (or a plain asset) with the field values of its components. References that point
    /// inside the copied tree are pointed at the copies; the rest keep pointing where they did.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            Component comp = original as Component;
            GameObject go = original as GameObject;
            if (comp != null) go = comp.gameObject;
            if (go == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> newComponents = new List<Component>();
            GameObject copy = CopyTree(go, map, newComponents);
            copy.rawName = go.rawName + "(Clone)";
            // The copy is a root object where the original stood in the world.
            copy.transformRaw.localPosition = go.transformRaw.position;
            copy.transformRaw.localRotation = go.transformRaw.rotation;
            for (int i = 0; i < newComponents.Count; i += 2)
            {
                CopyFields(newComponents[i], newComponents[i + 1], map);
            }
            copy.NotifyCreated();
            object result;
            map.TryGetValue(original, out Object r);
            result = r;
            return (Object)result;
        }

        static GameObject CopyTree(GameObject go, Dictionary<Object, Object> map, List<Component> newComponents)
        {
            GameObject copy = new GameObject(go.rawName, false);
            copy.m_activeSelf = go.m_activeSelf;
            copy.m_layer = go.m_layer;
            copy.m_tag = go.m_tag;
            map[go] = copy;
            Transform st = go.transform;
            Transform ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            map[st] = ct;
            foreach (Component c in go.m_components)
            {
                if (c is Transform) continue;
                Component nc = copy.AddComponentRaw(c.GetType());
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)nc).m_enabled = b.m_enabled;
                map[c] = nc;
                newComponents.Add(c);
                newComponents.Add(nc);
            }
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CopyTree(st.GetChild(i).gameObject, map, newComponents);
                child.transform.SetParentRaw(ct);
            }
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = original.ShallowCopy();
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.rawName = original.rawName + "(Clone)";
            EngineHost.RegisterAsset(copy);
            return copy;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), true)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null; t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject))
                {
                    // The engine's own bookkeeping (owner, enabled, messages) is not copied.
                    break;
                }
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(engineType ? !f.IsStatic && !f.IsLiteral : IsSerialized(f))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null in a serialized field stays null in the copy here. Unity's serializer does
            // not keep null for a string, array, list or serializable class; it gives an empty or
            // new value, as FillDefaults does for new scripts.
            if (value == null) return null;
            Object uo = value as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 8) return value;
            Array arr = value as Array;
            if (arr != null)
            {
                Array na = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList nl = (IList)Activator.CreateInstance(type);
                foreach (object o in list) nl.Add(CopyValue(o, map, depth + 1));
                return nl;
            }
            if (type.IsValueType) return value;
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                // The copy takes the value's runtime type, so a derived object in a field declared
                // as its base stays derived. Unity's serializer, without SerializeReference,
                // stores such a field as its declared type.
                object copy = Activator.CreateInstance(type, true);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(f)) continue;
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            // A class without [Serializable], such as a Dictionary, is shared by reference with
            // the original here. In Unity such a field is not serialized, so the clone keeps
            // whatever its own constructor set.
            return value;
        }
    }

    /// <summary>
    /// The engine's serializer as it prepares a new script object: serialized fields (public or [SerializeField]) never
    /// hold null for what it can store; strings become empty, arrays and lists empty, serializable classes new objects.
    /// References to engine objects stay null.
    /// </summary>
    internal static class Serializer
    {
        const int MaxDepth = 7;

        internal static void FillDefaults(object target)
        {
            Fill(target, 0);
        }

        static void Fill(object target, int depth)
        {
            if (depth > MaxDepth) return;
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), true)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (f.FieldType.IsValueType || f.GetValue(target) != null) continue;
                    object value = Create(f.FieldType, depth);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        static object Create(Type type, int depth)
        {
            if (type == typeof(string)) return string.Empty;
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return null;
            if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsGenericType || !type.IsDefined(typeof(SerializableAttribute), false)) return null;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            object o = Activator.CreateInstance(type, true);
            if (type.Assembly != typeof(Object).Assembly) Fill(o, depth + 1);
            return o;
        }
    }
}
