// Stand-in for the Java ad library com.almeno.admob.AdmobLib: there is no ad network, so nothing is shown and no interstitial is ever ready.
namespace UnityEngine
{
    /// <summary>
    /// com.almeno.admob.AdmobLib without an ad network: every call is taken and shows nothing.
    /// </summary>
    internal sealed class JavaAdmobLib
    {
        public static void InitOnStart()
        {
        }

        public static void InitBanner(string id)
        {
        }

        public static void SetBannerVisible(int visible)
        {
        }

        public static void InitInterstitial(string id)
        {
        }

        /// <summary>No ad network: an interstitial never loads.</summary>
        public static bool GetInterstitialReady()
        {
            return false;
        }

        public static void ShowInterstitial()
        {
        }
    }
}
