/*
 * Static wrappers over native functions; each public method forwards its arguments unchanged to
 * the matching extern.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public static class IOSRating
{
	/// <summary>
	/// "__Internal" binds to symbols statically linked into the player binary, so these externs
	/// resolve only when that native code is linked in.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void SetupRating_(string appid);
		
	[DllImport("__Internal")]
	private static extern void UpdateRatingContent_(string title, string message, string rate, string remind, string cancle);
		
	[DllImport("__Internal")]
	private static extern void ShowRetingViewNow_();
	
	[DllImport("__Internal")]
	private static extern void ShowAppPage_();
	
	public static void InitRating(string appId)
	{
		SetupRating_(appId);
	}

	public static void UpdateRatingContent(string title, string message, string rate, string remind, string cancle)
	{
		UpdateRatingContent_(title, message, rate, remind, cancle);
	}

	public static void ShowRetingViewNow()
	{
		ShowRetingViewNow_();
	}
	
	public static void ShowAppPage()
	{
		ShowAppPage_();
	}
}
