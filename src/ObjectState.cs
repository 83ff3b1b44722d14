/*
 * Models states attached to an object, each kept alive by a non-null add source. A state can run
 * until it is disposed or expire after a given duration. ObjectStateGroup creates states of a
 * given type and ticks them all every frame in the order they were added. It then drops every
 * state whose source has been cleared. Only the most recently added state runs its OnUpdate hook,
 * but every state's timer advances. TestState stacks three logging states this way and drives the
 * group from Unity's Update.
 */
using System.Collections.Generic;


public class ObjectState
{
    protected object mAddSource;
    /// <summary>
    /// True once the source has been cleared by Dispose, and ObjectStateGroup.Update removes the
    /// state on that condition.
    /// </summary>
    public bool isCanDestory
    {
        get
        {
            return mAddSource == null;
        }
    }

    /// <summary>
    /// With no duration, mTimeLimit stays false, so the state lasts until Dispose is called.
    /// </summary>
    public void Init( object source)
    {
        mAddSource = source;
        mTime = 0;
        mDuration = 0;
        mTimeLimit = false;
    }

    public void Init( object source , float duration )
    {
        mAddSource = source;
        mTime = 0;
        mDuration = duration;
        mTimeLimit = true;
    }

    protected bool mTimeLimit = false;
    protected float mTime;
    protected float mDuration;
    /// <summary>
    /// A state with no source does nothing. The actived flag only gates OnUpdate and not the timer,
    /// so an inactive state still expires on time.
    /// </summary>
    public void Update(object target ,float deltaTime , bool actived)
    {
        if (mAddSource != null)
        {
            
            if (actived)
            {
                OnUpdate(target, deltaTime);
                
            }
            
            
            if (mTimeLimit)
            {
                mTime += deltaTime;
                // The test is strictly greater than: with a duration of 3 and 1-second ticks,
                // mTime equals 3 after the third tick and the state is disposed on the fourth.
                if (mTime > mDuration)
                {
                    Dispose();
                }
            }
        }
    }

    protected virtual void OnUpdate(object target ,float deltaTime)
    {

    }

    /// <summary>
    /// Clearing the source is what makes isCanDestory true, and the group removes the state at the
    /// end of the same Update.
    /// </summary>
    public virtual void Dispose()
    {
        mAddSource = null;
    }

}

public class ObjectStateGroup
{
    object mObject;
    List<ObjectState> mStates;

    public ObjectStateGroup(object obj)
    {
        mObject = obj;
        mStates = new List<ObjectState>();
    }

    public T AddState<T>(object addSource) where T : ObjectState, new()
    {
        var state = new T();
        state.Init(addSource);

        mStates.Add(state);

        return state;
    }

    public T AddState<T>(object addSource , float duration) where T : ObjectState, new()
    {
        var state = new T();
        state.Init(addSource , duration);

        mStates.Add(state);

        return state;
    }

    public void Update(float deltaTime)
    {
        if (mStates.Count > 0)
        {

            // The count is read once, and i == count - 1 marks only the last-added state as
            // active: with three states, only index 2 runs OnUpdate.
            for (int i = 0, count = mStates.Count; i < count; i++)
            {
                var state = mStates[i];
                state.Update(mObject, deltaTime, (i == count - 1));
            }

            // Removal runs after all ticks so indices stay valid inside the loop. Once the newest
            // state expires, the one before it becomes active on the next frame.
            mStates.RemoveAll(s => s.isCanDestory);
        }
    }
}

public class TestState : UnityEngine.MonoBehaviour
{
    public ObjectStateGroup mState;

    public void Start()
    {
        mState = new ObjectStateGroup(this);

        // At the start State2, with 3 s, is active. After about 3 s it expires and State1 becomes
        // active until its 5 s are up, and then State0 runs indefinitely.
        mState.AddState<State0>(this);
        mState.AddState<State1>(this, 5);
        mState.AddState<State2>(this, 3);

        
    }

    public class State0 : ObjectState
    {
        

        protected override void OnUpdate(object target, float deltaTime)
        {
            base.OnUpdate(target, deltaTime);
            UnityEngine.Debug.Log(this);
        }
    }

    public class State1 : ObjectState
    {
        
        protected override void OnUpdate(object target, float deltaTime)
        {
            base.OnUpdate(target, deltaTime);
            UnityEngine.Debug.Log(this);
        }
    }

    public class State2 : ObjectState
    {
        
        protected override void OnUpdate(object target, float deltaTime)
        {
            base.OnUpdate(target, deltaTime);
            UnityEngine.Debug.Log(this);
        }
    }

    public void Update()
    {
        mState.Update(UnityEngine.Time.deltaTime);
    }
}
