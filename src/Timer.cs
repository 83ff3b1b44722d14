/*
 * Keeps its own clock in a single Timer component, which the static accessors find or create on
 * first use. Each Update measures real time since the last frame, scales it by timeScale into
 * deltaTime, adds to time and frameCount, and counts down delayed actions in unscaled time. Pause
 * and Resume manage lock objects: while any lock is held the scale is forced to 0 and the old
 * value saved, then restored once all locks are gone. A Timer other than the static instance
 * destroys itself on Update once that instance is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Timer : MonoBehaviour
{
    static Timer mTimer;
    static float mDelatTime;
    static float mTime;
    static float mAppTime;
    static float mAppDeltaTime;
    static private float mTimeScale = 1;
    static int mFrameCount;

    /// <summary>
    /// Objects currently holding a pause; Pause adds each object only once.
    /// </summary>
    List<object> mLockTarget = new List<object>();

    /// <summary>
    /// Scale saved when a lock forced it to 0; a value of 0 means nothing is saved.
    /// </summary>
    float mLockTimeScale;

    class TimeAction
    {
        public float time;
        public Action onAction;
    }

    List<TimeAction> mActions = new List<TimeAction>();

    public static float deltaTime
    {
        get
        {
            CheckInstance();
            return mDelatTime;
        }
    }

    public static float time
    {
        get
        {
            CheckInstance();
            return mTime;
        }
    }

    public static float appTime
    {
        get
        {
            CheckInstance();
            return mAppTime;
        }
    }

    public static float appDeltaTime
    {
        get
        {
            CheckInstance();
            return mAppDeltaTime;
        }
    }

    public static float timeScale
    {
        get
        {
            CheckInstance();
            return mTimeScale;
        }
        set
        {
            CheckInstance();

            mTimeScale = value;
        }
    }

    public static int frameCount
    {
        get
        {
            CheckInstance();
            return mFrameCount;
        }
    }

    public static float realtimeSinceStartup
    {
        get
        {
            return Time.realtimeSinceStartup;
        }
    }

    static void CheckInstance()
    {
        if (mTimer == null)
        {
            mTimer = FindObjectOfType(typeof(Timer)) as Timer;
            if (mTimer == null)
            {
                GameObject gb = new GameObject("_Timer");

                mTimer = gb.AddComponent<Timer>();
            }
        }
    }

    void Update()
    {
        if (mLockTarget.Count > 0)
        {
            if (mTimeScale != 0)//暂停
            {
                mLockTimeScale = mTimeScale;
                mTimeScale = 0;
            }
        }
        else
        {
            if (mLockTimeScale != 0)//继续
            {
                mTimeScale = mLockTimeScale;
                mLockTimeScale = 0;
            }
        }

        if (mTimer != null && mTimer != this)
        {
            Destroy(gameObject);
            return;
        }

        // On the first frame the previous time is set to now, so the first appDeltaTime is 0.
        if (mFrameCount == 0) mAppTime = realtimeSinceStartup;
        mAppDeltaTime = realtimeSinceStartup - mAppTime;

        mAppTime = realtimeSinceStartup;

        // Example: 0.016 s of real time at a scale of 0.5 gives a deltaTime of 0.008.
        mDelatTime = mAppDeltaTime * mTimeScale;

        mTime += mDelatTime;

        mFrameCount++;

        int count = 0;

        while (count < mActions.Count)
        {
            TimeAction ta = mActions[count];

            // Counted down in unscaled time, so delayed calls still fire while paused or at scale
            // 0.
            ta.time -= appDeltaTime;

            if (ta.time <= 0)
            {
                ta.onAction();
                ta.onAction = null;

                // The index does not advance after removal because the next action has shifted
                // into this slot. Count is re-read, so actions a callback adds are checked in the
                // same pass.
                mActions.RemoveAt(count);
            }
            else
            {
                ++count;
            }
        }

    }

    public static void Pause(object target)
    {
        CheckInstance();

        if (!mTimer.mLockTarget.Contains(target))
        {
            mTimer.mLockTarget.Add(target);
        }
    }

    public static void Resume(object target)
    {
        CheckInstance();

        mTimer.mLockTarget.Remove(target);
    }

    public static void ClearLock()
    {
        CheckInstance();

        mTimer.mLockTarget.Clear();
    }

    public static void Reset()
    {
        ClearLock();

        mTimeScale = 1;
        // ClearLock has created the instance if needed. With no locks, the next Update restores
        // this saved scale of 1 and clears the saved value.
        mTimer.mLockTimeScale = 1;
    }

    public static void ResumeApplication()
    {
        // Restarts the real-time measurement, so the next appDeltaTime counts only time since this
        // call.
        mAppTime = realtimeSinceStartup;
    }

    public static void Call(float delay, Action action)
    {
        CheckInstance();

        TimeAction ta = new TimeAction()
        {
            time = delay,
            onAction = action,
        };

        // A delay of 0 or less fires on the next Update.
        mTimer.mActions.Add(ta);
    }

}
