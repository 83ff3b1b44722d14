/*
 * Animates one property of one object, one frame at a time. Move, To or From picks a wrapper and
 * converts the parameters into start and end float arrays, then calls Play to arm the delay. Each
 * frame the owning group calls UpdateByDeltaTime, which counts down the delay, advances local time
 * by speed, and handles loop, clamp and ping-pong at either end. UpdateTime then turns time into
 * progress, eases each component and passes the result to the wrapper. A missing side of To or
 * From is read from the object only when the first frame is written, and all events fire from
 * inside these updates.
 */
using System;
using UnityEngine;

namespace Com.Tween.TweenKit
{
    [Serializable]
    public class Tween
    {
        /// <summary>
        /// When set, the group skips this tween's per-frame update and drops it from its list, and
        /// isCanDestory stays false.
        /// </summary>
        protected TimelineKit mTimeline;

        [SerializeField]
        protected string mTag;
        [SerializeField]
        protected UnityEngine.Object mObj;
        [SerializeField]
        protected TweenType mType;
        [SerializeField]
        protected TweenState mState;
        [SerializeField]
        protected WrapMode mWrap;
        [SerializeField]
        protected string mPropertyName;
        [SerializeField]
        protected Wapper mWapper;
        [SerializeField]
        protected Ease.Easing mEase;
        [SerializeField]
        protected bool mIsPaused;
        [SerializeField]
        protected bool mIsRelative;
        [SerializeField]
        protected bool mIsAutoKill;
        [SerializeField]
        protected bool mEffectByTimeScale;
        [SerializeField]
        protected float[] mStart;
        [SerializeField]
        protected float[] mEnd;

        /// <summary>
        /// The last eased values. Relative mode uses them as the baseline for the next frame's
        /// difference, so they must keep their contents between updates.
        /// </summary>
        [SerializeField]
        protected float[] mResult;
        [SerializeField]
        protected float mSpeed;
        /// <summary>
        /// Local time within the current cycle, from 0 to mDuration; it runs downward while mSpeed
        /// is negative.
        /// </summary>
        [SerializeField]
        protected float mTime;
        /// <summary>
        /// Sums every frame that passes while playing and unpaused, delay included; in this class
        /// it is only added to and copied.
        /// </summary>
        [SerializeField]
        protected float mTotalTime;
        /// <summary>
        /// Remaining wait. While it is positive, a frame only counts it down. Play sets it from
        /// mDelay, and each loop or ping-pong cycle end sets it from mRepeatDelay.
        /// </summary>
        [SerializeField]
        protected float mDelayTime;
        [SerializeField]
        protected float mProgress;
        [SerializeField]
        protected float mDelay;
        [SerializeField]
        protected float mDuration;
        /// <summary>
        /// Cycles still to run. Each loop or ping-pong cycle end decrements it, and the tween stops
        /// when it reaches zero; zero or less loops without end.
        /// </summary>
        [SerializeField]
        protected int mRepeat;
        [SerializeField]
        protected float mRepeatDelay;
        /// <summary>
        /// True while clamp-forever holds time at an end; a frame whose time is strictly inside the
        /// range clears it.
        /// </summary>
        [SerializeField]
        protected bool mIsCamping;
        /// <summary>
        /// Whether OnStart has fired since the last Play, Delay, GotoAndStop or resetting Reverse.
        /// </summary>
        [SerializeField]
        protected bool mIsStart;

        /// <summary>
        /// OnStart fires on the first frame after the delay and OnComplete from Stop. OnRepeat
        /// fires after the frame is written at a cycle end that does not stop. OnUpdate fires after
        /// every frame written.
        /// </summary>
        public event Action<Tween> OnStart;
        public event Action<Tween> OnComplete;
        public event Action<Tween> OnRepeat;
        public event Action<Tween> OnUpdate;

        /// <summary>
        /// Duration stays 0 until ConfigProperty sets it, so without it the first frame jumps to
        /// full progress.
        /// </summary>
        public Tween() 
        {
            mEase = new Ease.Easing(Ease.linear);
            mState = TweenState.Playing;
            mIsPaused = false;
            mIsAutoKill = true;
            mEffectByTimeScale = true;

            mRepeat = -1;
            mSpeed = 1;
        }

        public string tag
        {
            get { return mTag;  }
        }
        public TweenType type
        {
            get { return mType; }
        }
        public TweenState state
        {
            get { return mState; }
        }
        public UnityEngine.Object obj
        {
            get { return mObj; }
            set { mObj = value; }
        }
        public string propertyName
        {
            get { return mPropertyName; }
        }
        public Wapper wapper
        {
            get { return mWapper; }
        }
        public float[] start
        {
            get { return mStart; }
            set { mStart = value; }
        }
        public float[] end
        {
            get { return mEnd; }
            set { mEnd = value; }
        }

        public bool isControlByTimeline
        {
            get
            {
                if (mTimeline != null) return true;
                return false;
            }
        }
        /// <summary>
        /// Timeline-bound tweens never qualify; any other tween qualifies once it is stopped with
        /// auto-kill on.
        /// </summary>
        public bool isCanDestory
        {
            get
            {
                if(mTimeline != null) return false;
                return mIsAutoKill && mState == TweenState.Stop;
            }
        }
        public float time
        {
            get { return mTime; }
        }
        public float duration
        {
            get{ return mDuration;} 
        }
        public float delay
        {
            get { return mDelay; }
        }

		public float totalDuration
		{
			// Example: duration 2, repeat 3, repeat delay 0.5 gives 2 * 3 + 0.5 * 2 = 7. A repeat of
			// 0 or less loops without end and counts as one play with no repeat delay.
			get { return mDuration * (mRepeat > 0 ? mRepeat : 1) + mRepeatDelay * (mRepeat > 0 ? mRepeat - 1 : 0); }
		}

        /// <summary>
        /// Adds the start delay once; with the totalDuration example, a delay of 1 gives 8.
        /// </summary>
        public float totalTime
        {
            get { return mDelay + totalDuration; }
        }

        /// <summary>
        /// Rebinds target and property and looks up a wrapper for the target. Move, To and From
        /// look up again unless a wrapper is passed, so the later call decides.
        /// </summary>
        public void Init(UnityEngine.Object obj, string propertyName)
        {
            mObj = obj;
            mPropertyName = propertyName;

            //find wapper
            mWapper = TweenKit.inst.wappers.FindWapper(mObj);
        }

        /// <summary>
        /// The three float arrays are duplicated so the two tweens never share buffers. Target,
        /// wrapper and ease are shared by reference. The timeline link, mIsStart and event handlers
        /// are not copied.
        /// </summary>
        public void CopyFrom(Tween tween)
        {
            mTag = tween.mTag;
            mObj = tween.mObj;
            mType = tween.mType;
            mState = tween.mState;
            mWrap = tween.mWrap;
            mPropertyName = tween.mPropertyName;
            mWapper = tween.mWapper;
            mEase = tween.mEase;
            mIsPaused = tween.mIsPaused;
            mIsRelative = tween.mIsRelative;
            mIsAutoKill = tween.mIsAutoKill;
            mEffectByTimeScale = tween.mEffectByTimeScale;
            if (tween.mStart != null)
            {
                mStart = new float[tween.mStart.Length];
                Array.Copy(tween.mStart, mStart, tween.mStart.Length);
            }
            else
            {
                mStart = null;
            }
            if (tween.mEnd != null)
            {
                mEnd = new float[tween.mEnd.Length];
                Array.Copy(tween.mEnd, mEnd, tween.mEnd.Length);
            }
            else
            {
                mEnd = null;
            }
            if (tween.mResult != null)
            {
                mResult = new float[tween.mResult.Length];
                Array.Copy(tween.mResult, mResult, tween.mResult.Length);
            }
            else
            {
                mResult = null;
            }
            mSpeed = tween.mSpeed;
            mTime = tween.mTime;
            mTotalTime = tween.mTotalTime;
            mDelayTime = tween.mDelayTime;
            mProgress = tween.mProgress;
            mDelay = tween.mDelay;
            mDuration = tween.mDuration;
            mRepeat = tween.mRepeat;
            mRepeatDelay = tween.mRepeatDelay;
            mIsCamping = tween.mIsCamping;
        }

        /// <summary>
        /// Converts only the sides the type supplies: Move converts both, From only the start, To
        /// only the end. mResult is sized from the converted side. Any other type leaves the arrays
        /// untouched.
        /// </summary>
        void ParseParamOnStart(object startParam, object endParam)
        {
            switch (mType)
            {
                case TweenType.Move:
                    mStart = mWapper.ParseParam(startParam, mPropertyName);
                    mEnd = mWapper.ParseParam(endParam, mPropertyName);
                    mResult = new float[mStart.Length];
                    break;

                case TweenType.From:
                    mStart = mWapper.ParseParam(startParam, mPropertyName);
                    mResult = new float[mStart.Length];
                    break;

                case TweenType.To:
                    mEnd = mWapper.ParseParam(endParam, mPropertyName);
                    mResult = new float[mEnd.Length];
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Fills the side that the parameters left empty from the object's live value: From ends at
        /// it and To starts from it. Because it reads only while that side is null, the value is
        /// captured at the first UpdateTime or ResetToStart, after any delay, not when the tween
        /// was built.
        /// </summary>
        void CheckAndParseObjectParam()
        {
            switch (mType)
            {
                case TweenType.From:
                    if (mEnd == null)
                    {
                        mEnd = mWapper.GetObjectParam(mObj, mPropertyName);
                    }
                    break;
                case TweenType.To:
                    if (mStart == null)
                    {
                        mStart = mWapper.GetObjectParam(mObj, mPropertyName);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// realDeltaTime is unscaled and deltaTime is scaled; mEffectByTimeScale chooses which one
        /// drives total time, delay and local time.
        /// </summary>
        public void UpdateByDeltaTime(float realDeltaTime, float deltaTime)
        {
            if (mState != TweenState.Playing)
                return;
            if (mIsPaused)
                return;

            // The flag is held until the end so that OnRepeat fires after the frame is written.
            var isRepeat = false;
            if (mEffectByTimeScale)
                mTotalTime += deltaTime;
            else
                mTotalTime += realDeltaTime;

            // The frame that ends the delay is used up entirely and any leftover is dropped.
            // Example: delay 0.5 with frames of 0.3 leaves 0.2, then -0.1, and motion starts on
            // the third frame.
            if (mDelayTime > 0)
            {
                if (mEffectByTimeScale)
                    mDelayTime -= deltaTime;
                else
                    mDelayTime -= realDeltaTime;
                return;
            }

            if (!mIsStart)
            {
                mIsStart = true;
                if (OnStart != null) OnStart(this);
            }

            // The sign of mSpeed sets the direction; a negative speed moves time toward 0.
            if (mEffectByTimeScale)
                mTime += deltaTime * mSpeed;
            else
                mTime += realDeltaTime * mSpeed;

            if (mTime >= mDuration) //reach end
            {
                // Crossing the end only matters when moving forward. Backward motion with time at
                // or past the end falls through and writes a clamped frame.
                if (mSpeed > 0) // froward
                {
                    switch (mWrap)
                    {
                        // Restarts at 0 and drops any overshoot. Example: repeat 2 counts 2 to 1
                        // and fires OnRepeat, then 1 to 0, which writes the final frame at full
                        // progress and stops.
                        case WrapMode.Loop:
                            mTime = 0;
                            mDelayTime = mRepeatDelay;
                            if (mRepeat > 0)
                            {
                                mRepeat--;
                                isRepeat = true;
                                if (mRepeat == 0)
                                {
                                    UpdateTime(mDuration);
                                    Stop();
                                    return;
                                }
                            }
                            else
                                isRepeat = true;
                            break;

						// Holds time at the end while the state stays Playing, so OnComplete never
						// fires and auto-kill never removes the tween.
						case WrapMode.ClampForever:
                            mTime = mDuration;
                            mIsCamping = true;
                            break;

                        // Flips direction so the next frames run back toward 0. Each bounce uses
                        // up one repeat.
                        case WrapMode.PingPong:
                            mTime = mDuration;
                            mSpeed = -mSpeed;
                            mDelayTime = mRepeatDelay;
                            if (mRepeat > 0)
                            {
                                mRepeat--;
                                isRepeat = true;

                                if (mRepeat == 0)
                                {
                                    // Like the loop branch, this path writes the final frame
                                    // before stopping.
                                    UpdateTime(mDuration);
                                    Stop();
                                    return;
                                }
                            }
                            else
                                isRepeat = true;
                            break;

                        // Any other wrap mode, including WrapMode.Default, writes the final frame
                        // and ends the tween.
                        default: // once
                            mTime = 0;
                            UpdateTime(mDuration);
                            Stop();
                            return;
                    }
                }
            } 
            else if (mTime <= 0)//reach begin
            {
                // Only backward motion reacts here. Forward motion at time 0, for example from a
                // zero delta, just writes the frame.
                if (mSpeed < 0) // back
                {
                    switch (mWrap)
                    {
                        // Restarts at the end, so backward looping cycles from mDuration down to
                        // 0.
                        case WrapMode.Loop:
                            mTime = mDuration;
                            mDelayTime = mRepeatDelay;
                            if (mRepeat > 0)
                            {
                                mRepeat--;
                                isRepeat = true;
                                if (mRepeat == 0)
                                {
                                    UpdateTime(0);
                                    Stop();
                                    return;
                                }
                            }
                            else
                                isRepeat = true;
                            break;

                        case WrapMode.ClampForever:
                            mTime = 0;
                            mIsCamping = true;
                            break;

                        case WrapMode.PingPong:
                            mTime = 0;
                            mSpeed = -mSpeed;
                            mDelayTime = mRepeatDelay;
                            if (mRepeat > 0)
                            {
                                mRepeat--;
                                isRepeat = true;

                                if (mRepeat == 0)
                                {
                                    UpdateTime(0);
                                    Stop();
                                    return;
                                }
                            }
                            else
                                isRepeat = true;
                            break;

                        // Writes the frame at progress 0 and ends the tween.
                        default: // once
                            UpdateTime(0);
                            Stop();
                            return;
                    }
                }
            }
            else
            {
                mIsCamping = false;
            }
            // Writes the adjusted time. After a loop wrap this is the cycle start, so the frame
            // that crosses the end shows the start value rather than the end value.
            UpdateTime(mTime);

            if (isRepeat && OnRepeat != null )OnRepeat(this);
        }

        protected void UpdateTime(float time)
        {
            // Progress is clamped to 0 to 1, so overshoot in a long frame never extrapolates the
            // ease. With duration zero the progress is taken as complete.
            mProgress = duration > 0 ? time / duration : 1;

            if (mProgress > 1)
                mProgress = 1;
            if (mProgress < 0)
                mProgress = 0;

            // The lazy fill runs first so that both ends exist on the first frame written.
            CheckAndParseObjectParam();

            if (!mIsRelative)
            {
                // The loop runs over mStart.Length, so mEnd and mResult must be at least that
                // long.
                for (var i = 0; i < mStart.Length; ++i)
                {
                    mResult[i] = mEase(mStart[i], mEnd[i], mProgress);
                }
                mWapper.ParseResult(mObj, mPropertyName, mIsRelative, mResult);
            }
            else
            {
                // Relative mode passes the wrapper only the change since the last written frame.
                // Example: a previous result of 2 and a new eased value of 5 send 3. Since mResult
                // starts as zeros, the first frame sends the whole eased value.
                var temp = new float[mResult.Length];
                for (var i = 0; i < mStart.Length; ++i)
                {
                    temp[i] = mResult[i];
                    mResult[i] = mEase(mStart[i], mEnd[i], mProgress);
                    temp[i] = mResult[i] - temp[i];
                }
                mWapper.ParseResult(mObj, mPropertyName, mIsRelative, temp);
            }

            if(OnUpdate != null)OnUpdate(this);
        }

        /// <summary>
        /// Clears parameters and ease and marks the tween stopped; with auto-kill on, the group
        /// disposes and removes it on its next update. A reused tween needs a new ease before it
        /// writes a frame.
        /// </summary>
        public void ResetToNewTween()
        {
            mStart = null;
            mEnd = null;
            mResult = null;
            mEase = null;
            mState = TweenState.Stop;
        }

        /// <summary>
        /// Puts the property back at its start without changing state or firing events, and does
        /// nothing while no end exists. Absolute mode writes mStart directly; relative mode sends
        /// the difference back to the eased value at progress 0 and updates mResult to match.
        /// </summary>
        public void ResetToStart()
        {
            if (mEnd == null)
                return;

            CheckAndParseObjectParam();

            mTime= 0;
            if (!mIsRelative)
            {
                mWapper.ParseResult(mObj, mPropertyName, mIsRelative, mStart);

            }
            else
            {
                var temp = new float[mResult.Length];
                for (var i = 0; i < mStart.Length; ++i)
                {
                    temp[i] = mResult[i];
                    mResult[i] = mEase(mStart[i], mEnd[i], 0);
                    temp[i] = mResult[i] - temp[i];
                }
                mWapper.ParseResult(mObj, mPropertyName, mIsRelative, temp);
            }
        }

        public void Dispose()
        {
            mObj = null;
            mStart = null;
            mEnd = null;
            mResult = null;
            mWapper = null;
            mEase= null;
            mState = TweenState.Stop;
        }

        // ==========================================
        // control methods
        // ==========================================
        public void GotoAndPlay(float time)
        {
            // Play resets time and arms the start delay first, then the seek overrides the time,
            // so the delay still runs before motion continues from that time.
            Play();
            mTime = time;
        }

        /// <summary>
        /// Seeks to an absolute time that includes the delay, writes that frame, and leaves the
        /// tween paused. For loop or ping-pong the time is folded into one cycle: duration 2,
        /// repeat delay 0 and time 5 give cycle 2 and local time 1. Odd cycles are mirrored for
        /// ping-pong only.
        /// </summary>
        public void GotoAndStop(float time)
        {
            mState = TweenState.Playing;
            var t = time;
            // Times at or before the delay show the start frame.
            if (t > mDelay)
            {
                t -= mDelay;
                if (this.mWrap == WrapMode.PingPong || this.mWrap == WrapMode.Loop)
                {
                    // One period includes the repeat delay. Example: duration 2, repeat delay 1
                    // and time 2.5 give repeat 0 and t 2.5, which UpdateTime clamps to the end
                    // frame. On an odd ping-pong cycle the same t would become -0.5 and clamp to
                    // the start.
                    int repeat = Mathf.FloorToInt(t / (this.mDuration + this.mRepeatDelay));
                    t -= repeat * (this.mDuration + this.mRepeatDelay);

                    if (this.mWrap == WrapMode.PingPong && repeat % 2 == 1)
                        t = this.mDuration - t;
                }
                else
                {
                    // Modes that do not cycle hold at the end once past it.
                    if (t > mDuration)
                        t = mDuration;
                }
            }
            else
            {
                t = 0;
            }

            mTime = t;
            // With the delay cleared and mIsStart reset, a later Resume moves at once and fires
            // OnStart again.
            mDelayTime = 0;
            mIsStart = false;
            mIsPaused = true;

            UpdateTime(mTime);
        }

        /// <summary>
        /// Restarts at time 0 with the start delay. It writes no frame, and it keeps the current
        /// direction and the repeats already used up.
        /// </summary>
        public void Play()
        {
            mTime = 0;
            mState = TweenState.Playing;
            mDelayTime = mDelay;
            mIsStart = false;
        }

        /// <summary>
        /// The end-of-play paths in UpdateByDeltaTime also fire OnComplete through here, and the
        /// Stop state lets the group remove an auto-kill tween.
        /// </summary>
        public void Stop()
        {
            mTime = 0;
            mState = TweenState.Stop;
            if (OnComplete != null) OnComplete(this);
        }

        public void Pause()
        {
            mIsPaused = true;
        }

        public void Resume()
        {
            mIsPaused = false;
        }

        /// <summary>
        /// Unlike Play, this keeps the current time and delay, so playback continues forward from
        /// where it is.
        /// </summary>
        public void PlayFroward()
        {
            mSpeed = Mathf.Abs(mSpeed);
            mState = TweenState.Playing;
            mIsPaused = false;
        }

        /// <summary>
        /// With reset, playback starts from the end after the start delay; without it, the tween
        /// turns around at the current time.
        /// </summary>
        public void Reverse(bool reset)
        {
            mSpeed = -Mathf.Abs(mSpeed);
            if (reset)
            {
                mTime = mDuration;
                mDelayTime = mDelay;
                mIsStart = false;
            }
            mState = TweenState.Playing;
            mIsPaused = false;
        }

        public void PlayInvert()
        {
            mSpeed = -mSpeed;
            mState = TweenState.Playing;
            mIsPaused = false;
        }

        // ================================================
        // parameter assignment
        // ================================================
        public Tween Move<T>(object startParam, object endParam, bool relative) where T : Wapper
        {
            // The wrapper is looked up by type rather than by target.
            return Move(startParam, endParam, relative, TweenKit.inst.wappers.FindWapper<T>());
        }
        public Tween Move<T>(object startParam, object endParam) where T : Wapper
        {
            return Move<T>(startParam, endParam, false);
        }
        public Tween Move(object startParam, object endParam)
        {
            return Move(startParam, endParam, false);
        }
        public Tween Move(object startParam, object endParam, bool relative)
        {
            return Move(startParam, endParam, relative, null);
        }
        /// <summary>
        /// Every Move, To and From overload ends in a method like this one. The target must already
        /// be set through Init, because the fallback lookup and later writes use mObj.
        /// </summary>
        public Tween Move(object startParam, object endParam, bool relative, Wapper wapper)
        {
            mType = TweenType.Move;
            mIsRelative = relative;
            if (wapper != null)
            {
                mWapper = wapper;
            }
            else
            {
                mWapper = TweenKit.inst.wappers.FindWapper(mObj);
            }
            ParseParamOnStart(startParam, endParam);
            Play();

            return this;
        }

        public Tween To<T>(object endParam, bool relative) where T : Wapper
        {
            return To(endParam, relative, TweenKit.inst.wappers.FindWapper<T>());
        }
        public Tween To(object endParam)
        {
            return To(endParam, false);
        }
        public Tween To(object endParam, bool relative)
        {
            return To(endParam, relative, null);
        }
        /// <summary>
        /// Only the end is converted; the start is the object's value when the first frame is
        /// written.
        /// </summary>
        public Tween To(object endParam, bool relative, Wapper wapper)
        {
            mType = TweenType.To;
            mIsRelative = relative;
            if (wapper != null)
            {
                mWapper = wapper;
            }
            else
            {
                mWapper = TweenKit.inst.wappers.FindWapper(mObj);
            }
            ParseParamOnStart(null, endParam);
            Play();

            return this;
        }

        public Tween From<T>(object startParam, bool relative) where T : Wapper
        {
            return From(startParam, relative, TweenKit.inst.wappers.FindWapper<T>());
        }
        public Tween From(object startParam, bool relative)
        {
            return From(startParam, relative, null);
        }
        /// <summary>
        /// Only the start is converted; the end is the object's value when the first frame is
        /// written, read before that frame changes it.
        /// </summary>
        public Tween From(object startParam, bool relative, Wapper wapper)
        {
            mType = TweenType.From;
            mIsRelative = relative;
            if (wapper != null)
            {
                mWapper = wapper;
            }
            else
            {
                mWapper = TweenKit.inst.wappers.FindWapper(mObj);
            }
            ParseParamOnStart(startParam, null);
            Play();

            return this;
        }

        // ================================================
        // attribute assignment
        // ================================================
        public Tween Tag(string tag)
        {
            mTag = tag;
            return this;
        }

        /// <summary>
        /// The shorter overloads fill in WrapMode.Default and a linear ease, and that ease replaces
        /// any ease set earlier.
        /// </summary>
        public Tween ConfigProperty(float duration, WrapMode wrap, Ease.Easing easeFunc)
        {
            mDuration = duration;
            mWrap = wrap;
            mEase = easeFunc;
            return this;
        }
        public Tween ConfigProperty(float duration, Ease.Easing easeFunc)
        {
            return ConfigProperty(duration, WrapMode.Default, easeFunc);
        }
        public Tween ConfigProperty(float duration, WrapMode wrap)
        {
            return ConfigProperty(duration, wrap, new Ease.Easing(Ease.linear));
        }
        public Tween ConfigProperty(float duration)
        {
            return ConfigProperty(duration, WrapMode.Default, new Ease.Easing(Ease.linear));
        }

        public Tween Wrap(WrapMode wrap)
        {
            mWrap = wrap;
            return this;
        }

        public Tween EaseFunc(Ease.Easing ease)
        {
            mEase = ease;
            return this;
        }

        /// <summary>
        /// Also rearms the countdown, so it takes effect even after Move, To or From has already
        /// called Play.
        /// </summary>
        public Tween Delay(float delay)
        {
            mDelay = delay;
            mDelayTime = mDelay;
            mIsStart = false;
            return this;
        }

        /// <summary>
        /// Clears any repeat delay set earlier.
        /// </summary>
        public Tween Repeat(int repeat)
        {
            mRepeat = repeat;
            mRepeatDelay = 0;
            return this;
        }
		
		public Tween Repeat(int repeat,float repeatDelay)
        {
            mRepeat = repeat;
            mRepeatDelay = repeatDelay;
            return this;
        }

        /// <summary>
        /// Takes only the magnitude and keeps the current direction: speed -2 while moving forward
        /// gives 2.
        /// </summary>
        public Tween Speed(float speed)
        {
            mSpeed = mSpeed < 0 ? -Mathf.Abs(speed) : Mathf.Abs(speed);
            return this;
        }
        public Tween AutoKill(bool auto)
        {
            mIsAutoKill = auto;
            return this;
        }

        public Tween EnableTimeScale()
        {
            mEffectByTimeScale = true;
            return this;
        }
        public Tween DisableTimeScale()
        {
            mEffectByTimeScale = false;
            return this;
        }

        public void SetTimeline(TimelineKit timeline)
        {
            mTimeline = timeline;
        }
        public void ClearTimeline()
        {
            mTimeline = null;
        }

    }
}
