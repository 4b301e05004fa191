/*
 * Wraps Unity Ads behind a scene-wide singleton: Awake publishes the instance, Initialize starts
 * the ad service, and the show methods play the "rewardedVideo" placement. Only a finished
 * rewarded view reaches GiveSomeReward, which notifies whichever of Menu and GameManager exist.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class JUnityAds : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the most recently awakened component wins.
	/// </summary>
	public static JUnityAds instance;
	private bool isInitialized;
	private bool isRewarded;

	string zoneId = "rewardedVideo";
	string gameId = "YOUR_UNITY_ADS_GAME_ID";


	void Awake() {
		instance = this;
	}

	/// <summary>
	/// On unsupported platforms the flag stays false, so later reward requests keep retrying
	/// initialization.
	/// </summary>
	public void Initialize () {
		if (Advertisement.isSupported) {
			isInitialized = true;
			Advertisement.Initialize (gameId);
		}
	}

	public bool isReadyAds () {
		return(Advertisement.IsReady ());
	}

	public void GiveRewards () {
		isRewarded = true;
		JHeyZap.instance.GiveRewards ();
	}

	public void GiveRewardsByUnity () {

		// On an uninitialized component the first call only starts initialization and shows
		// nothing, so the caller must call again.
		if (!isInitialized) {
			Initialize ();
			return;
		}

		isRewarded = true;
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResults;
		Advertisement.Show (zoneId, options);
	}

	public void ShowAds () {

		isRewarded = false;
		if (Advertisement.IsReady ()) {
			ShowOptions options = new ShowOptions ();
			options.resultCallback = HandleShowResultsJustAds;
			Advertisement.Show (zoneId, options);
		} else {
			StartCoroutine (ShowAd ("levelpas", 0f, 0.45f));
		}
	}

	IEnumerator ShowAd (string at, float xval, float yval) {
		yield return new WaitForSeconds (Random.Range (xval, yval));
	}

	void HandleShowResultsJustAds (ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}


	/// <summary>
	/// Skipped and failed views grant nothing.
	/// </summary>
	void HandleShowResults (ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			GiveSomeReward ();
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}

	/// <summary>
	/// Each listener is null-checked so the reward works in whichever scene is loaded.
	/// </summary>
	public void GiveSomeReward () {
		if (Menu.instance) {
			Menu.instance.OnCallBackVideo ();
		}
		if (GameManager.instance) {
			GameManager.instance.OnCallBackVideo ();
		}
	}
}
