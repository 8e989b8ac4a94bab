// Stand-in for the AppLovin ad SDK, an ad service: one preloaded interstitial at a time, printed when shown.
public static class AppLovin {
	internal static bool preloaded;

	public static void SetHasUserConsent(string hasUserConsent) { }
	public static void PreloadInterstitial() => preloaded = true;
	public static bool HasPreloadedInterstitial() => preloaded;

	public static void ShowInterstitial() {
		if (preloaded) System.Console.WriteLine("ad: AppLovin interstitial");
		preloaded = false;
	}
}
