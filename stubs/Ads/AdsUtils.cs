// Stand-in for AdsUtils, the ad service: no ad is fetched or drawn.
public static partial class AdsUtils
{
	public static void ShowAds() { }
	public static void HideAds() { }
	public static void RequestFreshAd() { }
}
