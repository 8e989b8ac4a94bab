using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads: started with the game id setting; the menu shows its interstitials.
/// </summary>
public class myUAds : MonoBehaviour {
	
	public static myUAds instance;
	public string gameId;
	
	void Awake () {
		instance = this;
		Advertisement.Initialize(gameId);
	}
	
	public void showInterstitial() {
		Advertisement.Show();
	}
}
