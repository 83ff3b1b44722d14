// Stand-in for Holoville.HOTween.Tweener (HOTween tween engine): one running tween of a target's members.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Changes the named fields or properties of its target, by reflection, from their values when it starts
    /// (after its delay) to the end values, over its duration and with its ease; fires OnUpdate each step and
    /// OnComplete at the end, then is removed.
    /// </summary>
    public class Tweener
    {
        /// <summary>
        /// One tweened member: how to read and write it and the plugin that computes its values.
        /// </summary>
        internal class PropTween
        {
            public string name;
            public Type type;
            public Func<object> get;
            public Action<object> set;
            public object endVal;
            public ABSTweenPlugin plugin;
        }

        internal readonly object target;
        internal readonly List<PropTween> props = new List<PropTween>();
        internal readonly UpdateType updateType;
        private readonly float m_duration;
        private readonly float m_delay;
        private readonly EaseType m_easeType;
        private float m_elapsed;
        internal bool isStarted;
        internal bool isDone;

        private TweenDelegate.TweenCallback m_onComplete;
        private TweenDelegate.TweenCallback m_onUpdate;
        private TweenDelegate.TweenCallbackWParms m_onCompleteWParms;
        private TweenDelegate.TweenCallbackWParms m_onUpdateWParms;
        private object[] m_onCompleteParms;
        private object[] m_onUpdateParms;

        internal Tweener(object p_target, float p_duration, TweenParms p_parms)
        {
            target = p_target;
            m_duration = p_duration;
            m_delay = p_parms.delay;
            m_easeType = p_parms.easeType;
            updateType = p_parms.updateType;
            m_onComplete = p_parms.onComplete;
            foreach (KeyValuePair<string, object> prop in p_parms.props)
            {
                props.Add(new PropTween { name = prop.Key, endVal = prop.Value });
            }
        }

        /// <summary>
        /// Sets the callback fired at p_callbackType.
        /// </summary>
        public void ApplyCallback(CallbackType p_callbackType, TweenDelegate.TweenCallback p_callback)
        {
            if (p_callbackType == CallbackType.OnComplete)
            {
                m_onComplete = p_callback;
            }
            else
            {
                m_onUpdate = p_callback;
            }
        }

        /// <summary>
        /// Sets the callback with parameters fired at p_callbackType (see TweenerCallbacks.ApplyCallback).
        /// </summary>
        internal void SetCallback(CallbackType p_callbackType, TweenDelegate.TweenCallbackWParms p_callback, object[] p_callbackParms)
        {
            if (p_callbackType == CallbackType.OnComplete)
            {
                m_onCompleteWParms = p_callback;
                m_onCompleteParms = p_callbackParms;
            }
            else
            {
                m_onUpdateWParms = p_callback;
                m_onUpdateParms = p_callbackParms;
            }
        }

        /// <summary>
        /// Advances the tween by p_deltaTime seconds and writes the new values.
        /// </summary>
        internal void Update(float p_deltaTime)
        {
            if (isDone)
            {
                return;
            }
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
            {
                // The target was destroyed: the tween dies with it.
                isDone = true;
                return;
            }
            m_elapsed += p_deltaTime;
            if (m_elapsed < m_delay)
            {
                return;
            }
            if (!isStarted)
            {
                isStarted = true;
                Startup();
            }
            float t = m_duration > 0f ? Math.Min(1f, (m_elapsed - m_delay) / m_duration) : 1f;
            float factor = t >= 1f ? 1f : EaseCurve.Evaluate(m_easeType, t);
            foreach (PropTween prop in props.ToArray())
            {
                prop.set(prop.plugin.Evaluate(factor, prop.get()));
            }
            Fire(m_onUpdate, m_onUpdateWParms, m_onUpdateParms);
            if (t >= 1f && !isDone)
            {
                isDone = true;
                Fire(m_onComplete, m_onCompleteWParms, m_onCompleteParms);
            }
        }

        /// <summary>
        /// Finds each named member of the target, takes its start value and lets the overwrite manager
        /// take the member away from older tweens.
        /// </summary>
        private void Startup()
        {
            foreach (PropTween prop in props.ToArray())
            {
                if (!Bind(prop))
                {
                    props.Remove(prop);
                    continue;
                }
                prop.plugin.Startup(prop.get());
            }
            HOTween.Overwrite(this);
        }

        /// <summary>
        /// Binds prop to the target's public field or property of that name and picks its plugin.
        /// </summary>
        private bool Bind(PropTween prop)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                PropertyInfo property = type.GetProperty(prop.name, flags);
                if (property != null && property.CanRead && property.CanWrite)
                {
                    prop.type = property.PropertyType;
                    prop.get = () => property.GetValue(target, null);
                    prop.set = v => property.SetValue(target, v, null);
                    break;
                }
                FieldInfo field = type.GetField(prop.name, flags);
                if (field != null)
                {
                    prop.type = field.FieldType;
                    prop.get = () => field.GetValue(target);
                    prop.set = v => field.SetValue(target, v);
                    break;
                }
            }
            if (prop.type == null)
            {
                UnityEngine.Debug.LogWarning("HOTween : " + target.GetType().Name + " has no public field or property named \"" + prop.name + "\"");
                return false;
            }
            prop.plugin = prop.endVal as ABSTweenPlugin ?? ABSTweenPlugin.ForValue(prop.type, prop.endVal);
            if (prop.plugin == null)
            {
                UnityEngine.Debug.LogWarning("HOTween : no plugin tweens \"" + prop.name + "\" of type " + prop.type.Name);
                return false;
            }
            return true;
        }

        private void Fire(TweenDelegate.TweenCallback p_callback, TweenDelegate.TweenCallbackWParms p_callbackWParms, object[] p_parms)
        {
            if (p_callback != null)
            {
                p_callback();
            }
            if (p_callbackWParms != null)
            {
                p_callbackWParms(new TweenEvent(this, p_parms));
            }
        }
    }

    /// <summary>
    /// The ApplyCallback form whose callback receives a TweenEvent. It is an extension so that a
    /// parameterless anonymous method (delegate { ... }) binds to the plain TweenCallback form alone.
    /// </summary>
    public static class TweenerCallbacks
    {
        /// <summary>
        /// Sets the callback fired at p_callbackType; it receives a TweenEvent holding p_callbackParms.
        /// </summary>
        public static void ApplyCallback(this Tweener p_tweener, CallbackType p_callbackType, TweenDelegate.TweenCallbackWParms p_callback, params object[] p_callbackParms)
        {
            p_tweener.SetCallback(p_callbackType, p_callback, p_callbackParms);
        }
    }
}
