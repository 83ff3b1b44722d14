/*
 * Runs a set of callback states that are keyed by the delegate's method name, and several of them
 * can play at once. AddState registers a callback, and EnterState and ExitState switch its playing
 * flag. Each Update calls every playing callback with its own State, so the callback can read its
 * elapsed time or detect its first tick. EnterSingleState makes the queue act as a machine with
 * only one active state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StateQueue
{
	public delegate void Statement(State state);
	Dictionary<string, State> mStates;
	public bool isDebug
	{
		get;
		set;
	}
	float mTime;
	bool mEffectByTimeScale = true;
	public bool byTimeScale
	{
		get
		{
			return mEffectByTimeScale;
		}
		set
		{
			mEffectByTimeScale = value;
		}
	}
	public State this[Statement state]
	{
		get
		{
			// Throws if no method with this name was added through AddState.
			return mStates[state.Method.Name];
		}
	}
	public int stateCount
	{
		get
		{
			if(mStates == null)
				mStates = new Dictionary<string, State>();
			return mStates.Count;
		}
	}
	public bool isPlaying(Statement state)
	{
		if(!mStates.ContainsKey(state.Method.Name))
			return false;
		return mStates[state.Method.Name].isPlaying;
	}
	
	public StateQueue()
	{
		mStates = new Dictionary<string, State>();
	}
	/// <summary>
	/// add new statement to queue
	/// </summary>
	public void AddState(Statement state)
	{
		string key = state.Method.Name;
		// Adding a method whose name is already present replaces only the delegate and keeps the
		// playing flag and elapsed time.
		if(!mStates.ContainsKey(key))
			mStates.Add(key, new State() { OnState = state});
		else
			mStates[key].OnState  = state;
	}
	public void RemoveState(Statement state)
	{
		mStates.Remove(state.Method.Name);
	}
	/// <summary>
	/// step statement queue logic
	/// </summary>
	public void Update()
	{
		float deltaTime = 0f;
		if(mEffectByTimeScale)
			deltaTime = Timer.deltaTime;
		else
			deltaTime = Timer.appDeltaTime;
		// Callbacks run inside this enumeration, so adding or removing states from a callback
		// changes the dictionary mid-loop and throws.
		foreach(var kvp in mStates)
		{
			var state = kvp.Value;
			state.isDebug = isDebug;
			if(state.isPlaying)
			{
				state.Update(deltaTime);
			}
		}
	}
	/// <summary>
	/// enter changing state on next step
	/// </summary>
	public void EnterState(Statement state)
	{
		mTime = 0;
		string key = state.Method.Name;
		if(mStates.ContainsKey(key))
		{
			var targetState = mStates[key];
			targetState.Enter();
		}
	}

	public void ExitState(Statement state)
	{
		mTime = 0;
		string key = state.Method.Name;
		if(mStates.ContainsKey(key))
		{
			var targetState = mStates[key];
			targetState.Exit();
		}
	}
	/// <summary>
	/// change single state by exit all states,
	/// 强制以某状态运行，可以方便的建立状态间的联系， 
	/// 用来做只有一个状态敏感的有限状态机，例如：Idle Run Attack
	/// </summary>
	public void EnterSingleState(Statement state)
	{
		// If the target was already playing, it is exited and entered again, which restarts its
		// time at 0.
		ExitAll();
		EnterState(state);
	}

	public void ExitAll()
	{
		foreach(var kvp in mStates)
		{
			var state = kvp.Value;
			if(state.isPlaying)
				state.Exit();
		}
	}

	public void Dispose()
	{
		foreach(var kvp in mStates)
		{
			kvp.Value.Dispose();
		}
		mStates.Clear();
	}

	public class State
	{
		bool mIsPlaying;
		/// <summary>
		/// called in update until exit call
		/// </summary>
		public Statement OnState;
		/// <summary>
		/// can save some float value at current step
		/// </summary>
		public float[] floatCacheValue;
		float mTime = 0f;
		public bool isDebug
		{
			get;
			set;
		}
		public bool isPlaying
		{
			get
			{
				return mIsPlaying;
			}
		}

		public bool isEnterState
		{
			get
			{
				// This also stays true on later ticks whenever Update passes a delta of 0.
				return mTime == 0;
			}
		}
		public float time
		{
			get
			{
				return mTime;
			}
		}
		public void Enter()
		{
			mTime = 0;
			mIsPlaying = true;
			if(isDebug)
			{
				Debug.Log("进入状态 " + OnState.Method.Name);
			}
		}

		public void Exit()
		{
			mTime = 0;
			mIsPlaying = false;
			if(isDebug)
			{
				Debug.Log("退出状态 " + OnState.Method.Name);
			}
		}

		public void Update(float deltaTime)
		{
			// The callback runs before time advances. Example: after Enter, an Update with delta
			// 0.02 shows the callback time 0 and isEnterState true, and time becomes 0.02
			// afterwards.
			if(OnState != null)
				OnState(this);
			mTime += deltaTime;
		}

		public void Dispose()
		{
			OnState = null;
		}
	}
}
