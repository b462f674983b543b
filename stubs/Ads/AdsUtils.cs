// Stand-in for AdsUtils, the ad service: no ad is fetched or drawn; it keeps whether the banner
// is shown and how many fresh ads were asked for.
public static partial class AdsUtils
{
	public static bool s_shown;
	public static int s_fresh_ad_requests;

	public static void ShowAds() { s_shown = true; }
	public static void HideAds() { s_shown = false; }
	public static void RequestFreshAd() { s_fresh_ad_requests++; }
}
