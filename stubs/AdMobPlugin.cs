// Stand-in for the AdMob ad service (not rebuilt): only records whether the banner is shown.
public static class AdMobPlugin
{
	public static bool bannerShown;
	public static void ShowBannerView() { bannerShown = true; }
	public static void HideBannerView() { bannerShown = false; }
}
