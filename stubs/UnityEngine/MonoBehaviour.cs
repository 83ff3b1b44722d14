// Stand-in for UnityEngine.MonoBehaviour: the script messages, coroutines; plus YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of the game's scripts. The frame loop (EngineHost) sends its messages.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_running;
        internal bool m_started;

        /// <summary>
        /// Sends Awake (first time the object is active) and OnEnable/OnDisable as the running state changes.
        /// </summary>
        internal void Refresh()
        {
            if (m_destroyed) return;
            bool active = m_gameObject.activeInHierarchy;
            if (active && !m_awoken)
            {
                m_awoken = true;
                Messages.Call(this, "Awake");
                if (m_destroyed) return;
                active = m_gameObject.activeInHierarchy;
            }
            bool run = active && m_enabled;
            if (run && !m_running)
            {
                m_running = true;
                Messages.Call(this, "OnEnable");
            }
            else if (!run && m_running)
            {
                m_running = false;
                Messages.Call(this, "OnDisable");
            }
            if (!active)
            {
                EngineHost.StopCoroutines(this);
            }
        }


        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m_gameObject.rawName + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 1) ?? Messages.Find(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m_gameObject.rawName + "' is inactive!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
            return EngineHost.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }
    }

    /// <summary>
    /// Base of what a coroutine may yield.
    /// </summary>
    public class YieldInstruction
    {
    }

    /// <summary>
    /// Resumes the coroutine after the given seconds of game time.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>
    /// Resumes the coroutine at the end of the frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Resumes the coroutine on the next frame.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine; yielding it waits until it has finished.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        /// <summary>
        /// Unlike Unity, whose Coroutine constructor is private so that only StartCoroutine can
        /// create one, this stub leaves Coroutine with an implicit public parameterless
        /// constructor, so code can create one with new.
        /// </summary>
        internal MonoBehaviour m_owner;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_waitFrame;
        internal float m_resumeTime;
        internal bool m_done;
    }

    /// <summary>
    /// Finds and calls script messages by name (public or not), as the engine does.
    /// </summary>
    internal static class Messages
    {
        internal static readonly object NoArgument = new object();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            (Type, string, int) key = (type, name, parameterCount);
            MethodInfo found;
            if (s_cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            s_cache[key] = found;
            return found;
        }

        /// <summary>
        /// Calls a parameterless message if the script has it; an IEnumerator Start runs as a coroutine.
        /// </summary>
        internal static void Call(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null) return;
            object result = Invoke(target, m, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !target.m_destroyed && target.m_gameObject.activeInHierarchy)
            {
                EngineHost.StartCoroutine(target, routine);
            }
        }

        /// <summary>
        /// SendMessage: a method with one parameter gets the value, one without gets nothing.
        /// </summary>
        internal static bool Send(MonoBehaviour target, string name, object value, bool log)
        {
            MethodInfo m = null;
            object[] args = null;
            if (value != NoArgument)
            {
                m = Find(target.GetType(), name, 1);
                if (m != null)
                {
                    Type p = m.GetParameters()[0].ParameterType;
                    if (value != null && !p.IsInstanceOfType(value))
                    {
                        Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the parameter is a " + p.Name + ", not a " + value.GetType().Name);
                        return true;
                    }
                    args = new object[] { value };
                }
            }
            if (m == null)
            {
                m = Find(target.GetType(), name, 0);
            }
            if (m == null && value == NoArgument)
            {
                m = Find(target.GetType(), name, 1);
                if (m != null)
                {
                    Type p = m.GetParameters()[0].ParameterType;
                    args = new object[] { p.IsValueType ? Activator.CreateInstance(p) : null };
                }
            }
            if (m == null) return false;
            object result = Invoke(target, m, args);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !target.m_destroyed && target.m_gameObject.activeInHierarchy)
            {
                EngineHost.StartCoroutine(target, routine);
            }
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(m.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.ReportException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
