/*
 * Wraps a Java class's static ad methods for banners and interstitials, running most calls on the
 * Android UI thread through AndroidHelper. The Java class handle is created on first use and
 * cached. InitInterstitial must run before the interstitial calls; until then GetInterstitialReady
 * returns false and ShowInterstitial calls its callback at once with an empty string.
 */
using UnityEngine;

public static class AdmobLib
{
	static AndroidJavaClass mAdmobLibClass;

	static public AndroidJavaClass admobLibClass {
		get {
			if (mAdmobLibClass == null)
				mAdmobLibClass = new AndroidJavaClass("com.almeno.admob.AdmobLib");
			return mAdmobLibClass;
		}
	}

	static public void InitOnStart ()
	{
		AndroidHelper.CallRunnableOnMainThread (() => {
			admobLibClass.CallStatic ("InitOnStart");
		});
	}

	static public void InitBanner (string id)
	{
		AndroidHelper.CallRunnableOnMainThread (() => {
			admobLibClass.CallStatic ("InitBanner", id);
		});
	}

	static public void SetBannerVisible (bool visible)
	{
		AndroidHelper.CallRunnableOnMainThread (() => {
			// The Java side receives the flag as an int, 1 or 0.
			admobLibClass.CallStatic ("SetBannerVisible", visible ? 1 : 0);
		});
	}

	static bool mInterstitialInit;

	static public void InitInterstitial (string id)
	{
		mInterstitialInit = true;
		AndroidHelper.CallRunnableOnMainThread (() => {
			admobLibClass.CallStatic ("InitInterstitial", id);
		});
	}

	static public bool GetInterstitialReady ()
	{
		if (!mInterstitialInit)
			return false;

		// Runs on the calling thread, not queued to the UI thread.
		return admobLibClass.CallStatic<bool> ("GetInterstitialReady");
	}

	static public void ShowInterstitial (System.Action<string> OnDismissScreen)
	{
		if (!mInterstitialInit) {
			OnDismissScreen (string.Empty);
			return;
		}

		AndroidHelper.CallRunnableOnMainThread (() => {
			admobLibClass.CallStatic ("ShowInterstitial");
		});

		// Registers the dismiss callback under this key after the show is queued.
		AndroidCallbackManager.AddCallback ("Interstitial_DismissScreen", OnDismissScreen);
	}
}
