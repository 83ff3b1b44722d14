using UnityEngine;

/// <summary>
/// A Class that provides interactive access to android activity and runnable method.
/// </summary>
public static class AndroidHelper
{

	static AndroidJavaClass mUnityPlayer;

	static AndroidJavaObject mActivity;

	/// <summary>
	/// Get UnityPlayer java object
	/// </summary>
	/// <returns>UnityPlayer java object</returns>
	static public AndroidJavaClass GetUnityPlayer ()
	{
		if (mUnityPlayer == null) {
			mUnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
		}

		return mUnityPlayer;
	}

	/// <summary>
	/// Get UnityPlayerActivity java object
	/// </summary>
	/// <returns>UnityPlayerActivity java object</returns>
	static public AndroidJavaObject GetActivity ()
	{
		// Read on every call, so it always returns whatever activity is current then.
		AndroidJavaObject activity = GetUnityPlayer().GetStatic<AndroidJavaObject> ("currentActivity");
		return activity;
	}

	/// <summary>
	/// Calls the runnable on main thread. Make sure your java code implements runnable.
	/// </summary>
	/// <param name="runnable">implementation of Runnable from unity</param>
	static public void CallRunnableOnMainThread (AndroidJavaRunnable runnable)
	{
		// Queues the runnable on the Android UI thread. It returns without waiting for it.
		GetActivity ().Call ("runOnUiThread", runnable);
	}

	static public string GetLocaleLanguage ()
	{
		// Runs on the calling thread, not the UI thread.
		return new AndroidJavaClass ("com.almeno.core.AndroidHelper").CallStatic<string> ("GetLocaleLanguage");
	}

	static public void Toast (string message, int duration)
	{
		CallRunnableOnMainThread (() => {
			// The Java helper class is created inside the runnable, so it is created on the UI
			// thread.
			AndroidJavaClass helper = new AndroidJavaClass ("com.almeno.core.AndroidHelper");
			helper.CallStatic ("Toast", message, duration);
		});
	}
}
