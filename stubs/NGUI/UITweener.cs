// Stand-in for NGUI's UITweener: the base of the Tween* components; runs a 0..1 factor over a
// duration and hands it to the subclass.
using UnityEngine;

/// <summary>
/// Moves a factor from 0 to 1 over <see cref="duration"/> seconds (after <see cref="delay"/>),
/// shaped by <see cref="method"/> and repeated by <see cref="style"/>, and calls
/// <see cref="OnUpdate"/> with it each frame. A finished one-shot tween disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	[System.NonSerialized] float mAmountPerDelta = 1f;
	[System.NonSerialized] float mFactor = 0f;
	[System.NonSerialized] bool mStarted = false;
	[System.NonSerialized] float mStartTime = 0f;
	[System.NonSerialized] float mLastTime = 0f;

	/// <summary>
	/// Change of the factor per second (negative when playing in reverse).
	/// </summary>
	public float amountPerDelta
	{
		get
		{
			if (duration <= 0f) return 1000f * Mathf.Sign(mAmountPerDelta);
			return Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
		}
	}

	protected virtual void Start()
	{
		Update();
	}

	protected virtual void Update()
	{
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		float delta = ignoreTimeScale ? time - mLastTime : Time.deltaTime;
		mLastTime = time;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
			delta = 0f;
		}
		if (time < mStartTime) return;

		mFactor += amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>
	/// Applies a factor: shaped by the method, then handed to <see cref="OnUpdate"/>.
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn)
		{
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		}
		else if (method == Method.EaseOut)
		{
			val = Mathf.Sin(0.5f * Mathf.PI * val);
		}
		else if (method == Method.EaseInOut)
		{
			val = 0.5f - 0.5f * Mathf.Cos(Mathf.PI * val);
		}
		else if (method == Method.BounceIn)
		{
			val = Bounce(val);
		}
		else if (method == Method.BounceOut)
		{
			val = 1f - Bounce(1f - val);
		}
		OnUpdate(val, isFinished);
	}

	static float Bounce(float val)
	{
		if (val < 0.363636f)
		{
			val = 7.5625f * val * val;
		}
		else if (val < 0.727272f)
		{
			val -= 0.545454f;
			val = 7.5625f * val * val + 0.75f;
		}
		else if (val < 0.909090f)
		{
			val -= 0.818181f;
			val = 7.5625f * val * val + 0.9375f;
		}
		else
		{
			val -= 0.9545454f;
			val = 7.5625f * val * val + 0.984375f;
		}
		return val;
	}

	/// <summary>
	/// Receives the shaped factor.
	/// </summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Gets or adds the tween on the object and starts it from the beginning.
	/// </summary>
	static public T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.mAmountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
