/*
 * Holds the tweens of one target and drives them each frame. Update advances every tween that is
 * not bound to a timeline, then prunes the list. Stopped auto-kill tweens are disposed and
 * removed, and timeline-bound ones are dropped without disposal. Once the list is empty the group
 * reports it can be destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.Tween.TweenKit
{
    [Serializable]
    public class TweenGroup
    {
        public Color m0;
        public Vector2 m3;
        public Vector3 m4;
        public Vector4 m5;
        public Quaternion m6;
        public Rect m7;
        public float m1;
        public int m2;
        public UnityEngine.Object obj;
        public List<Tween> tweens;
        public TweenGroup()
        {
        }

        public void Init(UnityEngine.Object obj)
        {
            this.obj = obj;
            tweens = new List<Tween>();
        }

        public bool isCanDestory
        {
            get { return tweens.Count == 0; }
        }

        public void Update(float realDeltaTime, float deltaTime)
        {
            for (var i = 0; i < tweens.Count; ++i)
            {
                var tween = tweens[i];
                if (!tween.isControlByTimeline)
                {
                    tweens[i].UpdateByDeltaTime(realDeltaTime, deltaTime);
                }
            }
            // Pruning happens after the loop so that removals do not shift indices mid-update.
            tweens.RemoveAll(o =>
            {
                if (o.isCanDestory)
                {
                    o.Dispose();
                    return true;
                }
                if (o.isControlByTimeline)
                    return true;
                return false;
            });
        }

        /// <summary>
        /// Resets each tween instead of removing it; tweens with auto-kill on are removed at the
        /// next Update.
        /// </summary>
        public void Clear()
        {
            for (var i = 0; i < tweens.Count; ++i)
            {
                tweens[i].ResetToNewTween();
            }
        }

        public void Dispose()
        {
            obj = null;
            tweens.Clear();
            tweens = null;
        }
    }


}
