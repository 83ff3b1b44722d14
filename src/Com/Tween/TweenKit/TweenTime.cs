/*
 * Measures unscaled time between Update calls. The first call only records a baseline, so
 * realDetalTime stays 0 until the second call; the scaled delta is read straight from Timer.
 */
using UnityEngine;

namespace Com.Tween.TweenKit
{
    public class TweenTime
    {
        private bool mIsInit;
        private float mRealTime;
        private float mDeltaTime;

        public TweenTime()
        {
        }

        public float realDetalTime
        {
            get { return mDeltaTime; }
        }
        public float deltaTime
        {
			get { return Timer.deltaTime; }
        }

        public void Update()
        {
            if (!mIsInit)
            {
                mIsInit = true;
				mRealTime = Timer.realtimeSinceStartup;
                return;
            }


			mDeltaTime = Timer.realtimeSinceStartup - mRealTime;
			mRealTime = Timer.realtimeSinceStartup;
        }
    }
}
