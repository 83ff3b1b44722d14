/*
 * Holds a list of Tween objects placed at delays along one shared playhead and moves that playhead
 * by the manager's deltaTime times a signed speed each time Update is called. After each move it
 * seeks every tween to the new time. The building methods (Insert, Append, Prepend, the Multiple
 * variants and the Disperse methods) set each tween's delay; Insert, Append and Prepend also grow
 * mDuration to the latest end time. The sign of mSpeed carries the direction, and the wrap mode
 * decides what happens at either end. Update does nothing until Play, Reverse or GotoAndPlay sets
 * mIsPlaying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Com.Tween.TweenKit {
    [System.Serializable]
    public class TimelineKit {
        /// <summary>
        /// Each callback receives the timeline itself and is checked for null before it is invoked.
        /// </summary>
        public System.Action<TimelineKit> OnStart;
        public System.Action<TimelineKit> OnStop;
        public System.Action<TimelineKit> OnUpdate;
        public System.Action<TimelineKit> OnComplete;
        /// <summary>
        /// OnForwardComplete fires right after OnComplete when a forward run in the default wrap
        /// mode passes the end. OnBackwardComplete does the same when a backward run drops below
        /// zero.
        /// </summary>
        public System.Action<TimelineKit> OnForwardComplete;  
        public System.Action<TimelineKit> OnBackwardComplete;  
        [SerializeField]  
        protected bool mIsPlaying;       
        [SerializeField]  
        protected bool mIsPaused;        
        [SerializeField]  
        protected float mTime;            
        [SerializeField]  
        protected float mDuration;      
        [SerializeField]      
        protected float mSpeed;       
        [SerializeField]  
        protected bool mIsNeedSort;      
        protected WrapMode mWrapMode;     
        /// <summary>
        /// Set when ClampForever holds the playhead at an end.
        /// </summary>
        protected bool mIsCamping;        
        [SerializeField]  
        protected List<Tween> mTweens;
        /// <summary>
        /// Makes OnStart fire only once per run; Play, Reverse(true), GotoAndStop and GotoAndPlay
        /// clear it again.
        /// </summary>
        private bool mIsStart;
        public TimelineKit() {
            mTweens = new List<Tween>();
            mIsPlaying = false;
            mIsPaused = false;
            mSpeed = 1;
            // In the default wrap mode, reaching an end completes the timeline and stops it.
            mWrapMode = WrapMode.Default;
        }
        public WrapMode wrapMode {
            get{
                return mWrapMode;
            }
            set{
                mWrapMode = value;
            }
        }
        public float duration {
            get{
                return mDuration;
            }
        }
        /// <summary>
        /// The getter returns the magnitude and the setter keeps the current sign. Example: mSpeed
        /// -2 set to 3 gives -3. When mSpeed is 0 the test 0 &gt; 0 fails, so the stored value
        /// becomes negative.
        /// </summary>
        public float speed {
            get{
                return mSpeed > 0?mSpeed:-mSpeed;
            }
            set{
                if (mSpeed > 0) {
                    mSpeed = Mathf.Abs(value);
                }else {
                    mSpeed = -Mathf.Abs(value);
                }
            }
        }
        /// <summary>
        /// Meant to be called once per frame. Sorting and OnStart happen lazily here, before the
        /// playhead moves.
        /// </summary>
        public void Update(){
            if (mIsPlaying && !mIsPaused) {
                if (mIsNeedSort) {
                    mIsNeedSort = false;
                    SortByDelay();
                }
                if (!mIsStart) {
                    mIsStart = true;
                    if(OnStart!=null){
                        OnStart(this);
                    }
                }
                float deltaTime = TweenKitManager.inst.time.deltaTime;
                // Example: speed 1.5 and deltaTime 0.02 move the playhead forward by 0.03; a
                // negative speed moves it back.
                mTime += deltaTime * mSpeed;
                // When a forward run passes the end, Loop restarts at 0, ClampForever holds at the
                // end, and PingPong holds at the end and flips direction. The default case seeks
                // to the end, fires the completion callbacks, stops and returns without calling
                // OnUpdate.
                if (mTime>mDuration) {
                    if (mSpeed > 0) {
                        switch (mWrapMode) {
                            case WrapMode.Loop:
                                mTime = 0;
                                break;
                            case WrapMode.ClampForever:
                                mTime = mDuration;
                                mIsCamping = true;
                                break;
                            case WrapMode.PingPong:
                                mTime = mDuration;
                                mSpeed = -mSpeed;
                                break;
                            default:
                                mTime = mDuration;
                                UpdateTime(mTime);
                                if(OnComplete!=null){
                                    OnComplete(this);
                                }
                                if(OnForwardComplete!=null){
                                    OnForwardComplete(this);
                                }
                                Stop();
                                return;
                        }
                    }
                } else if (mTime<0 && mSpeed<0) {
                    switch (mWrapMode) {
                        case WrapMode.Loop:
                            mTime = mDuration;
                            break;
                        case WrapMode.ClampForever:
                            mTime = 0;
                            mIsCamping = true;
                            break;
                        case WrapMode.PingPong:
                            mTime = 0;
                            mSpeed = -mSpeed;
                            break;
                        default:
                            mTime = 0;
                            UpdateTime(mTime);
                            if(OnComplete!=null){
                                OnComplete(this);
                            }
                            if(OnBackwardComplete!=null){
                                OnBackwardComplete(this);
                            }
                            Stop();
                            return;
                    }
                }
                // Reached only when the run has not completed; it seeks all tweens, then reports
                // the frame.
                UpdateTime(mTime);
                if(OnUpdate!=null){
                    OnUpdate(this);
                }
            }
        }
        /// <summary>
        /// Passes the same timeline time to every tween's GotoAndStop.
        /// </summary>
        private void UpdateTime(float time){
            for (int i=0;i<mTweens.Count;i++) {
                Tween tween = mTweens[i];
                float delay = tween.delay;
                float totalDuration = tween.totalDuration;
                tween.GotoAndStop(time);
            }
        }
        /// <summary>
        /// Disposes and drops every tween and resets time and duration. Unlike Dispose, it does not
        /// call RemoveTimeline, so the timeline can be filled again.
        /// </summary>
        public void Clear() {
            mTime = 0;
            mDuration = 0;
            for (int i=0;i<mTweens.Count;i++) {
                Tween tween = mTweens[i];
                tween.Dispose();
            }
            mTweens.Clear();
        }
        public void Dispose(){
            for (int i=0;i<mTweens.Count;i++) {
                Tween tween = mTweens[i];
                tween.Dispose();
            }
            mTweens.Clear();
            TweenKitManager.inst.RemoveTimeline(this);
        }
        /// <summary>
        /// Creates, tags and initialises a tween but does not add it to mTweens. It only joins the
        /// timeline once it goes through Insert, Append or Prepend.
        /// </summary>
        private Tween AddTween(string tag, UnityEngine.Object obj, string propertyName) {
            Tween tween = new Tween();
            tween.Tag(tag);
            tween.Init(obj, propertyName);
            return tween;
        }
        public Tween NewTween(UnityEngine.Object obj, string propertyName) {
            return NewTween(string.Empty, obj, propertyName);
        }
        public Tween NewTween(string tag, UnityEngine.Object obj, string propertyName) {
            return AddTween(tag, obj, propertyName);
        }
        /// <summary>
        /// Clones firstTween onto obj[1..], staggering each copy from the first one's delay.
        /// Example: three objects, stagger 0.2 and first delay 0.5 give delays 0.5, 0.7 and 0.9.
        /// Slot 0 is always firstTween, an empty array throws on the tweens[0] write, and the
        /// returned tweens are not inserted.
        /// </summary>
        public Tween[] AllTween(UnityEngine.Object[] obj, float stagger, Tween firstTween) {
            Tween[] tweens = new Tween[obj.Length];
            tweens[0] = firstTween;
            string propertyName = firstTween.propertyName;
            for (int i = 1; i < obj.Length; i++) {
                Tween tween = AddTween(string.Empty, obj[i], propertyName);
                tweens[i] = tween;
                tween.CopyFrom(firstTween);
                tween.obj = obj[i];
                tween.Delay(stagger * i + firstTween.delay);
            }
            return tweens;
        }
        private void SortByDelay() {
        }
        /// <summary>
        /// Starts the tween after the current end plus offset. Example: duration 2, offset 0.5 and
        /// tween delay 0.1 give delay 2.6.
        /// </summary>
        public void Append(float offset, Tween tween) {
            Insert(mDuration + offset, tween);
        }
        /// <summary>
        /// The start time is computed once before any insert, so all tweens begin together even
        /// though each Insert may grow mDuration.
        /// </summary>
        public void AppendMultiple(float offset, params Tween[] tweens) {
            float time = mDuration + offset;
            for (int i = 0; i < tweens.Length; i++) {
                Insert(time, tweens[i]);
            }
        }
        public void Append(Tween tween) {
            Append(0, tween);
        }
        public void AppendMultiple(params Tween[] tweens) {
            AppendMultiple(0, tweens);
        }
        /// <summary>
        /// Shifts every existing tween later by the new tween's delay plus totalDuration and grows
        /// mDuration by that amount. It then inserts at 0, so the tween keeps its own delay.
        /// Example: delay 0.5 and totalDuration 1 push the others back by 1.5.
        /// </summary>
        public void Prepend(Tween tween) {
            float delay = tween.delay;
            float totalDuration = tween.totalDuration;
            for (int i = 0; i < mTweens.Count; i++) {
                Tween t = mTweens[i];
                if (t != tween) {
                    t.Delay(t.delay + delay + totalDuration);
                }
            }
            mDuration += delay + totalDuration;
            Insert(0f, tween);
        }
        /// <summary>
        /// Shifts the existing tweens by the largest totalTime among the new ones, so the new
        /// tweens run in parallel before everything already present.
        /// </summary>
        public void PrependMultiple(params Tween[] tweens) {
            float maxTime = 0;
            for (int i = 0; i < tweens.Length; i++) {
                Tween t = tweens[i];
                float time = t.totalTime;
                if (maxTime<time) {
                    maxTime = time;
                }
            }
            for (int i = 0; i < mTweens.Count; i++) {
                Tween t = mTweens[i];
                t.Delay(maxTime + t.delay);
            }
            mDuration += maxTime;
            InsertMultiple(0, tweens);
        }
        /// <summary>
        /// Adds time to the tween's existing delay and clamps the result at 0. Example: delay 0.3
        /// at time -1 gives 0. mDuration only ever grows here, and a tween added twice appears
        /// twice in mTweens.
        /// </summary>
        public void Insert(float time, Tween tween) {
            float delay = tween.delay;
            float newTime = delay + time;
            if (newTime<0) {
                newTime = 0;
            }
            tween.Delay(newTime);
            float totalTime = tween.totalTime;
            if(mDuration < totalTime){
                mDuration = totalTime;
            }
            mIsNeedSort = true;
            mTweens.Add(tween);
        }
        public void InsertMultiple(float time, params Tween[] tweens) {
            for (int i = 0; i < tweens.Length; i++) {
                Insert(time, tweens[i]);
            }
        }
        /// <summary>
        /// Restarts from 0 moving forward, passes itself to the manager's AddTimeline and lets
        /// OnStart fire again.
        /// </summary>
        public void Play() {
            TweenKitManager.inst.AddTimeline(this);
            mIsPlaying = true;
            mIsPaused = false;
            mTime = 0;
            mSpeed = Mathf.Abs(mSpeed);
            mIsStart = false;
        }
        public void Reverse() {
            Reverse(true);
        }
        /// <summary>
        /// With reset, it seeks to the end first; that GotoAndStop calls Stop, which fires OnStop,
        /// and playing is then re-enabled. Without reset, the playhead stays where it is and only
        /// the direction turns backward.
        /// </summary>
        public void Reverse(bool reset) {
            TweenKitManager.inst.AddTimeline(this);
            if (reset) {
                mTime = mDuration;
                mIsStart = false;
                GotoAndStop(mDuration);
            }
            mIsPlaying = true;
            mIsPaused = false;
            mSpeed = -Mathf.Abs(mSpeed);
        }
        /// <summary>
        /// Fires OnStop on every call, whether or not the timeline was playing.
        /// </summary>
        public void Stop(){
            TweenKitManager.inst.AddTimeline(this);
            mIsPlaying = false;
            if(OnStop!=null){
                OnStop(this);
            }
        }
        public void Pause() {
            mIsPaused = true;
        }
        public void Resume() {
            mIsPaused = false;
        }
        /// <summary>
        /// Sets the direction without changing the magnitude or the playhead, and unpauses. It does
        /// not set mIsPlaying, so a stopped timeline stays stopped.
        /// </summary>
        public void PlayToward(bool forward) {
            if (forward) {
                mSpeed = mSpeed<0?-mSpeed:mSpeed;
            }else {
                mSpeed = mSpeed<0?mSpeed:-mSpeed;
            }
            mIsPaused = false;
        }
        /// <summary>
        /// Flips the sign of mSpeed from its current value and unpauses.
        /// </summary>
        public void PlayInvert(bool forward) {
            mSpeed = -mSpeed;
            mIsPaused = false;
        }
        /// <summary>
        /// Seeks, which also fires OnStop, then plays forward from the seeked time.
        /// </summary>
        public void GotoAndPlay(float time) {
            mIsStart = false;
            GotoAndStop(time);
            mIsPlaying = true;
            mIsPaused = false;
            mSpeed = Mathf.Abs(mSpeed);
            mIsStart = false;
        }
        /// <summary>
        /// Maps the requested time by wrap mode. Loop takes the remainder (5 with duration 2 gives
        /// 1). PingPong mirrors odd passes: 2.5 with duration 2 gives n=1 and 0.5, which mirrors to
        /// 1.5. The other modes clamp only at the upper end, so negative times pass through.
        /// </summary>
        public void GotoAndStop(float time) {
            TweenKitManager.inst.AddTimeline(this);
            mIsStart = false;
            mTime = time;
            switch (mWrapMode) {
                case WrapMode.Loop:
                    mTime %= mDuration;
                    break;
                case WrapMode.ClampForever:
                    if (mTime>mDuration) {
                        mTime = mDuration;
                    }
                    break;
                case WrapMode.PingPong:
                    int n = Mathf.FloorToInt(time / mDuration);
                    mTime = time - mDuration * n;
                    if (n % 2 == 1) {
                        mTime = mDuration - mTime;
                    }
                    break;
                default:
                    if (mTime > mDuration) {
                        mTime = mDuration;
                    }
                    break;
            }
            for (int i=0;i<mTweens.Count;i++) {
                Tween tween = mTweens[i];
                tween.GotoAndStop(mTime);
            }
            Stop();
        }
        /// <summary>
        /// Rescans all tweens for the largest totalTime; an empty timeline gets 0.
        /// </summary>
        public void UpdateDuration() {
            mDuration = 0;
            for (int i = 0; i < mTweens.Count; i++) {
                Tween tween = mTweens[i];
                float tweenDuration = tween.totalTime;
                if (tweenDuration>mDuration) {
                    mDuration = tweenDuration;
                }
            }
        }
        /// <summary>
        /// Compares tags with == and returns a new list, which is empty when nothing matches.
        /// </summary>
        public List<Tween> Find(string tag) {
            List<Tween> tweens = new List<Tween>();
            for (int i=0;i<mTweens.Count;i++) {
                Tween tween = mTweens[i];
                if (tween.tag == tag) {
                    tweens.Add(tween);
                }
            }
            return tweens;
        }
        /// <summary>
        /// Detaches the matching tweens without disposing them, returns them and recomputes the
        /// duration.
        /// </summary>
        public List<Tween> Remove(string tag) {
            List<Tween> _tweens = new List<Tween>();
            mTweens.RemoveAll((Tween t) => {
                if (t.tag == tag) {
                    _tweens.Add(t);
                    return true;
                }
                return false;
            });
            UpdateDuration();
            return _tweens;
        }
        /// <summary>
        /// Like Remove, but disposes the matching tweens instead of returning them.
        /// </summary>
        public void Kill(string tag) {
            mTweens.RemoveAll((Tween t) => {
                if (t.tag == tag) {
                    t.Dispose();
                    return true;
                }
                return false;
            });
            UpdateDuration();
        }
        /// <summary>
        /// Overwrites each matching tween's delay with time plus i times stagger, in list order.
        /// mDuration is left as is, and UpdateDuration recalculates it.
        /// </summary>
        public void Disperse(string tag, float time, float stagger) {
            List<Tween> tweens = Find(tag);
            if (tweens.Count>0) {
                for (int i = 0; i < tweens.Count; i++) {
                    Tween tween = tweens[i];
                    tween.Delay(time + i * stagger);
                }
            }
        }
        /// <summary>
        /// Starts the tagged tweens after the latest end among the byTag tweens. Example: byTag
        /// tweens ending at 2 and 3, offset 0.5 and stagger 0.1 give delays 3.5, 3.6 and so on.
        /// With no byTag match, the base is 0.
        /// </summary>
        public void DisperseBy(string tag,string byTag,float offset, float stagger) {
            List<Tween> tweens = Find(tag);
            List<Tween> byTweens = Find(byTag);
            float maxTime = 0;
            for (int i=0;i<byTweens.Count;i++) {
                Tween bt = byTweens[i];
                float byTime = bt.totalTime;
                if (maxTime<byTime) {
                    maxTime = byTime;
                }
            }
            if (tweens.Count > 0) {
                for (int i = 0; i < tweens.Count; i++) {
                    Tween tween = tweens[i];
                    tween.Delay(maxTime + offset + i * stagger);
                }
            }
        }
    }
}
