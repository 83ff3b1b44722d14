// Stand-in for the engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable, AndroidJavaException):
// each call goes to a C# stand-in of the named Java class, found in JavaClassRegistry.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    /// <summary>
    /// A failure on the Java side (missing class, missing method, or a thrown Java exception).
    /// </summary>
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>
    /// The Java classes the bridge knows: Java class name to the C# type standing in for it. Java static members are
    /// the type's static members, Java instance members its instance members, with the same names.
    /// </summary>
    public static class JavaClassRegistry
    {
        static readonly Dictionary<string, Type> s_classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(JavaUnityPlayer) },
            { "com.almeno.admob.AdmobLib", typeof(JavaAdmobLib) },
            { "com.almeno.core.AndroidHelper", typeof(JavaAndroidHelper) },
            { "com.almeno.billing.BillingLib", typeof(JavaBillingLib) },
        };

        internal static Type Find(string className)
        {
            Type t;
            if (className != null && s_classes.TryGetValue(className.Replace('/', '.'), out t)) return t;
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }

    /// <summary>
    /// A Java object, handed on to its C# stand-in.
    /// </summary>
    public class AndroidJavaObject
    {
        internal Type m_class;
        internal object m_instance;
        internal string m_className;

        internal AndroidJavaObject()
        {
        }

        internal static AndroidJavaObject Wrap(object instance)
        {
            if (instance == null) return null;
            AndroidJavaObject o = new AndroidJavaObject();
            o.m_instance = instance;
            o.m_class = instance.GetType();
            o.m_className = instance.GetType().Name;
            return o;
        }

        static object[] Unwrap(object[] args)
        {
            if (args == null) return new object[0];
            object[] a = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject j = args[i] as AndroidJavaObject;
                a[i] = j != null ? j.m_instance : args[i];
            }
            return a;
        }

        object Invoke(bool isStatic, string methodName, object[] args)
        {
            object[] a = Unwrap(args);
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in m_class.GetMethods(flags))
            {
                if (m.Name != methodName) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != a.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                {
                    fits = a[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(a[i]);
                }
                if (!fits) continue;
                try
                {
                    return m.Invoke(isStatic ? null : m_instance, a);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException ?? e;
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + m_className + "." + methodName);
        }

        object Field(bool isStatic, string fieldName)
        {
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            PropertyInfo p = m_class.GetProperty(fieldName, flags);
            if (p != null) return p.GetValue(isStatic ? null : m_instance);
            FieldInfo f = m_class.GetField(fieldName, flags);
            if (f != null) return f.GetValue(isStatic ? null : m_instance);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + m_className + "." + fieldName);
        }

        static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)Wrap(value);
            if (value == null) return default(T);
            return (T)value;
        }

        public void Call(string methodName, params object[] args) { Invoke(false, methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Invoke(true, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Invoke(true, methodName, args)); }
        public T GetStatic<T>(string fieldName) { return Convert<T>(Field(true, fieldName)); }
    }

    /// <summary>
    /// A Java class: its static members.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            m_className = className;
            m_class = JavaClassRegistry.Find(className);
        }
    }
}
