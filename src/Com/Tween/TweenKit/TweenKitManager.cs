/*
 * Unity component that hosts the single kit and the registered timelines. Its Update drives the
 * frame timer first, then all tween groups, then each timeline in registration order. The static
 * accessor returns an existing component from the scene or creates a new GameObject carrying one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.Tween.TweenKit
{
    public class TweenKitManager : MonoBehaviour
    {
		public TweenTime time;

        private TweenKit mTweenKit;
        private List<TimelineKit> mTimelines;

        /// <summary>
        /// The kit and the timeline list are created in the constructor; Awake then initializes the
        /// kit's maps.
        /// </summary>
        public TweenKitManager()
        {
            mTweenKit = new TweenKit();
            mTimelines = new List<TimelineKit>();

			time = new TweenTime ();
        }

        private static TweenKitManager mInst;
        public static TweenKitManager inst
        {
            get
            {
                // The lookup result is cached, so the scene search runs only while no instance is
                // held.
                if (mInst == null)
                {
                    mInst = FindObjectOfType(typeof(TweenKitManager)) as TweenKitManager;
                    if (mInst == null)
                    {
                        GameObject go = new GameObject("_TweenlibManager");
                        go.hideFlags = HideFlags.None;
                        mInst = go.AddComponent<TweenKitManager>();
                    }
                }
                return mInst;
            }
        }

        public TweenKit kit
        {
            get
            {
                if (mTweenKit == null)
                {
                    mTweenKit = new TweenKit();
                }
                return mTweenKit;
            }
        }

        /// <summary>
        /// Duplicates are ignored so that a timeline is updated only once per frame.
        /// </summary>
        public void AddTimeline(TimelineKit line)
        {
            if (!mTimelines.Contains(line))
            {
                mTimelines.Add(line);
            }
        }
        public void RemoveTimeline(TimelineKit line)
        {
            if (mTimelines.Contains(line))
            {
                mTimelines.Remove(line);
            }
        }

        void Awake()
        {
            mTweenKit.Init();
        }

        void Update()
        {
            time.Update ();
            kit.Update();
            for (var i = 0; i < mTimelines.Count; ++i)
            {
                mTimelines[i].Update();
            }
        }

    }

}
