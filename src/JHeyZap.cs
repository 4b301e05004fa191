using UnityEngine;
using Heyzap;

/// <summary>
/// Ad network wrapper; every call is skipped or falls back to Unity rewards until Initialize runs.
/// </summary>
public class JHeyZap : MonoBehaviour 
{
	public static JHeyZap instance;

	private  bool isInitialize;

	private 	Heyzap.HZBannerShowOptions showOptions;		//HZBannerShowOptions class for creating banner options

	/// <summary>
	/// Show Ad options for incentivies or non incentivise ads
	/// </summary>
	private Heyzap.HZShowOptions showOptionsIncentive;


	public static bool isForRewarded;
	/// <summary>
	/// Show Ad options for incentivies or non incentivise ads
	/// </summary>
    HZIncentivizedAd.AdDisplayListener listenerIncentive = (string adState, string adTag) => 
		{
			// Reward is granted once per rewarded show; the flag is cleared on completion either
			// way.
			if (adState.Equals("incentivized_result_complete")) {
				//Make sure you only grand their reward once
				if(isForRewarded)
				{
					JUnityAds.instance.GiveSomeReward();
				}
				isForRewarded = false;
			}
			if (adState.Equals("incentivized_result_incomplete")) {
				// The user did not view the complete video
			}
		};

	void Awake()
	{
		instance = this;
	}

	public void Initialize()
	{
		isInitialize = true;

		// Listener is attached right after start so results from the first shown ad are caught.
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		AddListener();
	}

	void AddListener()
	{
		HZIncentivizedAd.SetDisplayListener(listenerIncentive);
	}
	public void ShowSuit()
	{
		HeyzapAds.ShowMediationTestSuite();
	}
 
	/// <summary>
	/// To show full ad.
	/// </summary>
    public void ShowFullAd()
	{
		if (!isInitialize)
			return;

		HZInterstitialAd.Show();
    }
	/// <summary>
	/// Creates banner  default banner top position
	/// </summary>
	public void CreateBanner()
	{		
		if (!isInitialize)
			return;

		showOptions = new HZBannerShowOptions();
		showOptions.Position = HZBannerShowOptions.POSITION_TOP;
	}

	/// <summary>
	/// Hides the banner.
	/// </summary> 
	public void HideBanner()
	{
		if (!isInitialize)
			return;

		HZBannerAd.Hide();
	}

	/// <summary>
	/// Wthis Shows banner.
	/// </summary>
	public void ShowBanner()
	{
		if (!isInitialize)
			return;

		// Uses options from CreateBanner; call that first or the options are null.
		HZBannerAd.ShowWithOptions(showOptions);
	}

    /// <summary>
	/// Shows the Chartboost.
	/// </summary>
    public void ShowChartBoost()
	{
    }


	/// <summary>
	/// Fetchs the ad.
	/// </summary>
    public void FetchAd()
	{
		if (!isInitialize) {
			return;
		}
        HZInterstitialAd.Fetch("post-level");
        HZIncentivizedAd.Fetch("post-level");
    }

	private void GiveSomeReward()
	{
		if (!isInitialize) {
			JUnityAds.instance.GiveRewardsByUnity ();
			return;
		}
		JUnityAds.instance.GiveSomeReward ();
	}
	

	/// <summary>
	/// Gives the rewards.
	/// </summary>
	public void GiveRewards()
	{
		if (!isInitialize) 
		{
			JUnityAds.instance.GiveRewardsByUnity ();
			return;
		}

		if (HZIncentivizedAd.IsAvailable ("post-level")) {
			HZIncentivizedShowOptions showOptions = new HZIncentivizedShowOptions ();
			showOptions.Tag = "post-level";
			HZIncentivizedAd.ShowWithOptions (showOptions);
			// Set after the show call; the listener reads it when the video completes.
			isForRewarded = true;

		} 
		else 
		{
			JUnityAds.instance.GiveRewardsByUnity ();
		}
	}

	/// <summary>
	/// Shows the video ad.
	/// </summary>
	public void ShowVideoAd()
	{
		if (!isInitialize) {
			JUnityAds.instance.GiveRewardsByUnity ();
			return;
		}

		if (HZIncentivizedAd.IsAvailable ("post-level")) {
			HZIncentivizedShowOptions showOptions = new HZIncentivizedShowOptions ();
			showOptions.Tag = "post-level";
			HZIncentivizedAd.ShowWithOptions (showOptions);
			// Video shown with no reward on completion.
			isForRewarded = false;
		}
	}

	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) 
		{
			if (!isInitialize) {
				return;
			}
			// True means an ad consumed the back press.
			if (HeyzapAds.OnBackPressed ()) {
				// A HeyzapAds interstitial or video ad is currently showing.  Do not close your app.
				return;
			}
		}
	}
}
