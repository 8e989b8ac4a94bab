// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: an ad loads over the frame
// after Initialize and after each one shown; showing prints it.
namespace UnityEngine.Advertisements {

public static class Advertisement {
	internal static int readyFrame = -1;

	public static void Initialize(string gameId) {
		if (readyFrame < 0) readyFrame = Host.frameCount + 1;
	}

	public static bool IsReady() => readyFrame >= 0 && Host.frameCount >= readyFrame;

	public static void Show() {
		System.Console.WriteLine("ad: Unity Ads interstitial");
		readyFrame = Host.frameCount + 1;
	}
}
}
