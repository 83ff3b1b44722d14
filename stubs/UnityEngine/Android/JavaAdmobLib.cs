// Stand-in for the Java ad library com.almeno.admob.AdmobLib: no ad service; a banner is only remembered, no interstitial is ever ready.
namespace UnityEngine
{
    /// <summary>
    /// com.almeno.admob.AdmobLib without an ad network: calls are taken, nothing is shown.
    /// </summary>
    internal sealed class JavaAdmobLib
    {
        static string s_bannerId;
        static string s_interstitialId;
        static bool s_bannerVisible;

        public static void InitOnStart()
        {
        }

        public static void InitBanner(string id)
        {
            s_bannerId = id;
        }

        public static void SetBannerVisible(int visible)
        {
            s_bannerVisible = visible != 0 && s_bannerId != null;
        }

        public static void InitInterstitial(string id)
        {
            s_interstitialId = id;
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
