/*
 * Runs a set of states, each a callback registered under its method name; EnterSingleState
 * activates one and deactivates the rest. UpdateProcess is meant to run once per frame. It reads a
 * frame delta (Timer.deltaTime by default) and updates each active state, which adds the delta to
 * its time and calls its callback with itself. Dispose disables the machine and disposes and
 * empties every state slot; after that, AddState, EnterSingleState, UpdateProcess and Dispose log
 * an error and return.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 状态机系统
/// </summary>

public class Statemachine : System.IDisposable
{

    public enum StateMode
    {
        Deactive = 0,
        Active,
        Dispose
    }

    public delegate void StatementCall(Statemachine.State state);

    /// <summary>
    /// One registered state: its callback, whether it runs, its time since entering, and two arrays
    /// the callback may fill. Exit drops the arrays, and nothing here allocates them.
    /// </summary>
    public class State
    {
        public StateMode mode
        {
            get;
            set;
        }
        public string name
        {
            get;
            private set;
        }
        public float time
        {
            get;
            private set;
        }
        public bool entered
        {
            get;
            private set;
        }
        public bool isDispose
        {
            get
            {
                return mode == StateMode.Dispose;
            }
        }
        public StatementCall callFunc
        {
            get;
            private set;
        }

        public int[] intValue;
        public float[] floatValue;

        public State(string name, StatementCall call)
        {
            this.name = name;
            this.callFunc = call;
        }

        public void Enter()
        {
            mode = StateMode.Active;
            entered = true;
            // The clock is reset, so re-entering an already active state restarts it at 0.
            time = 0f;
        }
        public void Exit()
        {
            mode = StateMode.Deactive;
            intValue = null;
            floatValue = null;
        }
        public void Update(float delatTime)
        {
            // Time is added before the callback, so the first callback after Enter already sees
            // one frame's delta.
            time += delatTime;
            if (callFunc != null)
            {
                callFunc(this);
            }
            // Cleared after the callback, so entered is true for exactly one callback per Enter.
            if (entered)
            {
                entered = false;
            }
        }
        public void Dispose()
        {
            mode = StateMode.Dispose;
            callFunc = null;
        }
    }

    public delegate float DeltaTimeCall();

    /// <summary>
    /// Public and replaceable; if it is set to null, UpdateProcess falls back to Unity's
    /// Time.deltaTime.
    /// </summary>
    public Statemachine.DeltaTimeCall deltaTimeGetMethod;
  
    private List<Statemachine.State> mState;

    public bool enabled
    {
        get;
        private set;
    }
    public Statemachine()
    {
        enabled = true;
        this.deltaTimeGetMethod = new Statemachine.DeltaTimeCall(this.GetTimerDeltaTime);
        mState = new List<Statemachine.State>();
    }

   public float GetUnityDeltaTime()
    {
        return Time.deltaTime;
    }
  
    public float GetTimerDeltaTime()
    {
        return Timer.deltaTime;
    }
  
    public float GetTimerAppDeltaTime()
    {
        return Timer.appDeltaTime;
    }

    bool CheckIsDestory()
    {
        if (!enabled)
        {
            UnityEngine.Debug.LogError("Statemachine Already Destory!");
            return true;
        }
        return false;
    }

    public void AddState(Statemachine.StatementCall call)
    {
        if (this.CheckIsDestory())
        {
            return;
        }
        // States are keyed by method name, so a second callback with the same method name, even on
        // another object, is ignored.
        string name = call.Method.Name;
        if (this.mState.Find((Statemachine.State o) => o.name == name) == null)
        {
            Statemachine.State item = new Statemachine.State(name, call);
            this.mState.Add(item);
        }
    }

    public void EnterSingleState(Statemachine.StatementCall state)
    {
        if (this.CheckIsDestory())
        {
            return;
        }
        int i = 0;
        int count = this.mState.Count;
        while (i < count)
        {
            Statemachine.State state2 = this.mState[i];
            // Delegates are equal when they wrap the same method on the same target, so a new
            // delegate for a registered method matches. A delegate matching none exits every
            // state.
            if (state2.callFunc != state)
            {
                state2.Exit();
            }
            else
            {
                state2.Enter();
            }
            i++;
        }
    }

    public void UpdateProcess()
    {
        if (this.CheckIsDestory())
        {
            return;
        }
        float deltaTime = 0f;
        if (deltaTimeGetMethod == null)
        {
            deltaTime= this.GetUnityDeltaTime();
        }
        else
        {
            deltaTime = this.deltaTimeGetMethod();
        }
        int i = 0;
        // Count is read once, so a state added by a callback during this loop first updates on the
        // next call.
        int count = this.mState.Count;
        while (i < count)
        {
            Statemachine.State state = this.mState[i];
            if (state != null && state.mode == Statemachine.StateMode.Active)
            {
                state.Update(deltaTime);
            }
            i++;
        }
        // Reached only when a callback disposed the machine during this loop; the null check above
        // skips the slots Dispose has emptied.
        if (!this.enabled)
        {
            this.mState.Clear();
            this.mState = null;
            this.deltaTimeGetMethod = null;
        }
    }

    public void Dispose()
    {
        if (this.CheckIsDestory())
        {
            return;
        }
        this.enabled = false;
        int i = 0;
        int count = this.mState.Count;
        while (i < count)
        {
            Statemachine.State state = this.mState[i];
            if (state != null)
            {
                if (state.mode != Statemachine.StateMode.Dispose)
                {
                    state.Dispose();
                }
                // Slots are nulled rather than removed, which keeps the list length for a loop in
                // UpdateProcess that is still running.
                this.mState[i] = null;
            }
            i++;
        }
    }
}
