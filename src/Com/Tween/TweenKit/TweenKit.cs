/*
 * Keeps the map from target object to its group and advances every group once per frame. Update
 * measures real elapsed time itself, takes the scaled delta from Timer, updates non-empty groups
 * and disposes empty ones. It enumerates a snapshot of the map and removes keys only after the
 * loop, because changing a Dictionary during enumeration throws. NewTween goes through AddTween,
 * which creates a group on first use and may reuse the tween already animating the same property.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Com.Tween.TweenKit
{
    /// <summary>
    /// Registry that maps each object to its group, plus the wrapper lookup. It is
    /// reached through the inst accessor, which takes the instance from the current scene manager
    /// component.
    /// </summary>
    public class TweenKit
    {
        public TweenManager tweens;
        public WapperManager wappers;

        /// <summary>
        /// Set by Init and each Update; the real delta is the difference between two readings, so
        /// Init must run before the first Update.
        /// </summary>
        protected float mRealTime;
        protected float mRealDeltaTime;

        protected bool mEffectByTimeScale = true;
        /// <summary>
        /// When true, asking for a property that a tween in the group already animates returns that
        /// tween.
        /// </summary>
        protected bool mOverwriteProperty = true;
        /// <summary>
        /// Reused buffer of emptied keys, filled during the pass and cleared after it.
        /// </summary>
        protected List<Object> mDeleteKeys;

        public TweenKit()
        {
        }

        /// <summary>
        /// Goes through the manager accessor, which creates a manager object when the scene has
        /// none.
        /// </summary>
        public static TweenKit inst
        {
            get
            {
                return TweenKitManager.inst.kit;
            }
        }

        public static bool effectByTimeScale
        {
            get
            {
                return inst.mEffectByTimeScale;
            }
            set
            {
                inst.mEffectByTimeScale = value;
            }
        }
        public static bool overwriteProperty
        {
            get
            {
                return inst.mOverwriteProperty;
            }
            set
            {
                inst.mOverwriteProperty = value;
            }
        }

        public void Init()
        {
            mRealTime = Timer.realtimeSinceStartup;
            tweens = new TweenManager();
            mDeleteKeys = new List<Object>();
            wappers = new WapperManager();
        }

        public virtual void Update()
        {
            mRealDeltaTime = Timer.realtimeSinceStartup - mRealTime;
            mRealTime = Timer.realtimeSinceStartup;
            var deltaTime = Timer.deltaTime;
            foreach (var keyPair in tweens.data.ToList())
            {
                var group = keyPair.Value;
                // An empty group is disposed now and its key is removed after the loop.
                if (!group.isCanDestory)
                {
                    group.Update(mRealDeltaTime, deltaTime);
                }
                else
                {
                    group.Dispose();
                    mDeleteKeys.Add(keyPair.Key);
                }
            }
            if (mDeleteKeys.Count > 0)
            {
                for (var i = 0; i < mDeleteKeys.Count; ++i)
                {
                    tweens.RemoveGroup(mDeleteKeys[i]);
                }
                mDeleteKeys.Clear();
            }

        }

        /// <summary>
        /// Does not stop tweens in place; it resets each one to a cleared, stopped state, so
        /// auto-kill tweens disappear on the next Update. Unknown objects are ignored.
        /// </summary>
        void Stop(Object obj)
        {
            if (tweens.data.ContainsKey(obj))
            {
                var group = tweens.data[obj];
                group.Clear();
            }
        }
        void Pause(Object obj)
        {
            var group = tweens.FindGroup(obj);
            if (group != null)
            {
                for (var i = 0; i < group.tweens.Count; ++i)
                {
                    group.tweens[i].Pause();
                }
            }
        }
        void Resume(Object obj)
        {
            var group = tweens.FindGroup(obj);
            if (group != null)
            {
                for (var i = 0; i < group.tweens.Count; ++i)
                {
                    group.tweens[i].Resume();
                }
            }
        }

        Tween AddTween(string tag, Object obj, string propertyName)
        {
            var group = tweens.FindGroup(obj);
            if (group == null)
            {
                group = new TweenGroup();
                group.Init(obj);
                tweens.AddGroup(obj, @group);
            }

            Tween tween = null;
            // Only the first matching tween is reused. It keeps its earlier tag, duration, ease,
            // events and other settings; Init rebinds only the target, property and wrapper.
            if (mOverwriteProperty)
            {
                for (var i = 0; i < group.tweens.Count; ++i)
                {
                    var t = group.tweens[i];
                    if (t.propertyName == propertyName)
                    {
                        tween = t;
                        break;
                    }
                }
            }

            if (tween == null)
            {
                tween = new Tween();
                tween.Tag(tag);
                group.tweens.Add(tween);
            }

            tween.Init(obj, propertyName);
            return tween;
        }

        public static Tween NewTween(Object obj, string propertyName)
        {
            return NewTween(string.Empty, obj, propertyName);
        }

        public static Tween NewTween(string tag, Object obj, string propertyName)
        {
            return inst.AddTween(tag, obj, propertyName);
        }

        public static Tween[] AllMove(Object[] obj, float stagger, Tween firstTween)
        {
            return AllMove(string.Empty, obj, stagger, firstTween);
        }

        /// <summary>
        /// Copies firstTween's settings onto each further object and adds stagger times the index
        /// to its delay. Example: stagger 0.1 and a first delay of 0.2 make object 3 wait 0.5.
        /// firstTween stands for obj[0], and an empty array throws IndexOutOfRangeException.
        /// </summary>
        public static Tween[] AllMove(string tag, Object[] obj, float stagger, Tween firstTween)
        {
            var kit = inst;

            var tweens = new Tween[obj.Length];
            tweens[0] = firstTween;
            firstTween.Tag(tag);
            var name = firstTween.propertyName;
            for (var i = 1; i < obj.Length; ++i)
            {
                var tween = kit.AddTween(tag, obj[i], name);
                tweens[i] = (tween);
                tween.CopyFrom(firstTween);
                // CopyFrom also copied firstTween's target, so the target is set again here.
                tween.obj = obj[i];
                tween.Delay(stagger * i + firstTween.delay);
            }
            return tweens;
        }

        public static void StopAll(Object obj)
        {
            var kit = inst;
            kit.Stop(obj);
        }

    }
}
