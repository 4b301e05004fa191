using UnityEngine;
using System.Collections;


/// <summary>
/// Facade the UI buttons call; each method forwards to a helper singleton and does nothing when
/// that helper is absent from the scene.
/// </summary>
public class JAllCalls : MonoBehaviour {

	public static JAllCalls instance;

	void Awake()
	{
		// Last Awake wins; a second JAllCalls in a later scene replaces this reference.
		instance = this;
	}

	#region GameServices_Calls

	/// <summary>
	/// signin to google play services
	/// </summary>
	public void SignInGoogle()
	{
		// Unity's overloaded bool check treats a destroyed helper as missing, so calls are skipped
		// rather than throwing.
		if (JGameServices.instance) 
		{
			JGameServices.instance.SignIn ();
		}
	}

	/// <summary>
	/// is login with google
	/// </summary>
	public bool IsConnectedWithGoogle()
	{
		if (JGameServices.instance)
			return JGameServices.instance.IsConnected();

		// Reports not connected when no game services helper exists.
		return false;
	}


	/// <summary>
	/// signout to google play services
	/// </summary>
	public void SignOutGoogle()
	{
		if (JGameServices.instance) 
		{
			JGameServices.instance.SignOut ();
		}
	}

	/// <summary>
	/// shows the leaderboard.
	/// </summary>
	public void ShowLeaderboard()
	{
		if (JGameServices.instance) 
		{
			JGameServices.instance.ShowLeaderBoard ();
		}
	}
	/// <summary>
	/// Shows the achivements.
	/// </summary>
	public void ShowAchivements()
	{
		if (JGameServices.instance) 
		{
			JGameServices.instance.ShowAchivements();
		}
	}

	/// <summary>
	/// Submits the score.
	/// </summary>
	/// <param name="_score">Score.</param>
	public void SubmitScore(int _score)
	{
		if (JGameServices.instance) 
		{
			JGameServices.instance.SubmitScore(_score);
		}
	}

	public void UnlockAchivments(int n)
	{
		if (JGameServices.instance) 
		{
			JGameServices.instance.UnlockAchivements(n);
		}
	}

	public void ResetAllAchivements()
	{
		if (JGameServices.instance) 
		{
			JGameServices.instance.ResetAllAchivements();
		}
	}

	/// <summary>
	/// showing google plus key to promote your app
	/// </summary>
	public void ShowGPlus()
	{
		if (JGameServices.instance) 
		{
			JGameServices.instance.ShowGPlus();
		}
	}


	/// <summary>
	/// hide google plus key to promote your app
	/// </summary>
	public void HideGPlus()
	{
		if (JGameServices.instance) 
		{
			JGameServices.instance.HideGplus();
		}
	}

	/// <summary>
	/// setting google plus key position on screen
	/// </summary>
	public void SetGPlus()
	{
		// Places the button near the left edge and 90% down; on a 1920x1080 screen that is x=9.6,
		// y=972, truncated to 9 and 972 later.
		float x = Screen.width * 0.005f;
		float y = Screen.height * 0.9f;
		if (JGameServices.instance) 
		{
			JGameServices.instance.SetGPlus(x, y);
		}
	}

	/// <summary>
	/// setting google plus key position on screen
	/// </summary>
	public void SetGPlus(float x,float y)
	{
		if (JGameServices.instance) 
		{
			JGameServices.instance.SetGPlus(x, y);
		}
	}
	#endregion		//google play services ended

	#region Facebook_Calls

	/// <summary>
	/// Init facebook.
	/// </summary>
	public void InitFacebook()
	{
		if (JFacebook.instance) 
		{
			JFacebook.instance.OnInit ();
		}
	}

	/// <summary>
	/// Login to Facebook with read and write 
	/// permisssions
	/// </summary>
	public void SignInFacebook()
	{
		if (JFacebook.instance) 
		{
			JFacebook.instance.SignIn ();
		}
	}

	/// <summary>
	/// Logout to Facebook with 
	/// </summary>
	public void SignOutFacebook()
	{
		if (JFacebook.instance) 
		{
			JFacebook.instance.SignOut ();
		}
	}

	/// <summary>
	/// Post  message in facebook
	/// </summary>
	public void Share()
	{
		if (JFacebook.instance) 
		{
			JFacebook.instance.PostMsg ();
		}
	}

	/// <summary>
	/// returns the profile pic.
	/// </summary>
	/// <returns>The fb profile image.</returns>
	public Sprite GetFbProfileImage()
	{
		if (JFacebook.instance) 
		{
			return JFacebook.instance._UserProfileImage;
		}
		// Null until a profile image has been loaded by JFacebook.
		return null;
	}

	/// <summary>
	/// gets the user data like name , email an os on.
	/// </summary>
	public void GetUserData()
	{
		if (JFacebook.instance) 
		{
			JFacebook.instance.LoadUserData();
		}
	}

	/// <summary>
	/// Loads the friends apps.
	/// </summary>
	public void LoadFriendsApps()
	{
		if (JFacebook.instance) 
		{
			// Requests at most five friends.
			JFacebook.instance.LoadFriendsInfo (5);
		}
	}
	/// <summary>
	/// Gets the friend list.
	/// </summary>
	public void GetFriendList()
	{
		if (JFacebook.instance) 
		{
			JFacebook.instance.GetFriendsList ();
		}
	}

	#endregion 		//Facebook calls ended here

	#region Other_Calls

	/// <summary>
	/// To implanent like to share facebook page with user
	/// </summary>
	public void LikeFBPage()
	{
		if (JFirebaseAnalytics.instance) 
		{
			JFirebaseAnalytics.instance.SocialHit ("Button");
		}
		// Opens the studio page whether or not the analytics hit was sent.
		Application.OpenURL("https://studio.example/");
	}

	/// <summary>
	/// send Analytics user at particular page
	/// </summary>
	public void SendAnalyticsUserAt(string page)
	{
		if (JFirebaseAnalytics.instance) 
		{
			JFirebaseAnalytics.instance.UserAtPage (page);
		}
	}

	/// <summary>
	/// show and hide banner ads
	/// </summary>
	public void ShowCSmallBanner()
	{
		if (JAdsHandler.instance) 
		{
			JAdsHandler.instance.ShowCBannerAds ();
		}
	}

	/// <summary>
	/// To show Full screen ads
	/// </summary>
	public void ShowBigAd()
	{
		if (JAdsHandler.instance) 
		{
			JAdsHandler.instance.ShowCBigAds ();
		}
	}

	/// <summary>
	/// To show more game
	/// </summary>
	public void ShowMoreGames()
	{
		if (JAdsHandler.instance) 
		{
			JAdsHandler.instance.ShowMoreGame ();
		}
	}

	/// <summary>
	/// To show Hide banner ads
	/// </summary>
	public void HideAll()
	{
		if (JAdsHandler.instance) 
		{
			JAdsHandler.instance.HideAll();
		}
	}
	/// <summary>
	/// To showExit page with night mode
	/// </summary>
	public void ShowExitPage()
	{
		if (JAdsHandler.instance) 
		{
			JAdsHandler.instance.ShowExitPage();
		}
	}


	/// <summary>
	/// To showExit page with night mode
	/// </summary>
	public void ShowExitPage2()
	{
		if (JAdsHandler.instance) 
		{
			JAdsHandler.instance.ShowExitPage2();
		}
	}

	/// <summary>
	/// To give rate on play store .
	/// </summary>
	public void OnRate()
	{
		// The market scheme opens the store app's page for this package.
		Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
	}

	/// <summary>
	/// To show ad at for a few second later 
	/// </summary>
	public void ShowAdAt(string at,float xval,float yval)
	{
		// Runs on this component, so disabling or destroying it drops a pending ad.
		StartCoroutine (ShowAd (at, xval, yval));
	}

	IEnumerator ShowAd(string at,float xval,float yval)
	{
		// Waits a random time between xval and yval seconds, so pass xval no greater than yval;
		// equal values give a fixed delay.
		yield return new WaitForSeconds (Random.Range(xval, yval));

		if (JAdController.instance) 
		{
			JAdController.instance.ShowAd (at);
		}
	}

	/// <summary>
	/// To show Banner
	/// </summary>
	public void ShowBanner()
	{
		if (JAdController.instance) 
		{
			JAdController.instance.ShowBanner ();
		}
	}

	/// <summary>
	/// To Hide banner
	/// </summary>
	public void HideBanner()
	{
		if (JAdController.instance) 
		{
			JAdController.instance.HideBanner();
		}
	}
	/// <summary>
	/// To Give reward via unity videos
	/// </summary>
	public void GiveRewards()
	{
		// In the editor the reward is granted directly; elsewhere the ad controller shows a video.
		if (Application.isEditor && JUnityAds.instance) 
		{
			JUnityAds.instance.GiveSomeReward ();
		}
		else if (JAdController.instance) 
		{
			JAdController.instance.GiveRewards ();
		}
	}

	/// <summary>
	/// To make IAP purchase
	/// </summary>
	public void PurchaseItem(string id)
	{
		if (JInApp.instance) 
		{
			JInApp.instance.PurchaseItem (id);
		}
	}

	/// <summary>
	/// To say is ads disabled or not.
	/// </summary>
	public bool IsAdsDisable()
	{
		if (JAdController.instance) 
		{
			// Reads a static flag, yet reports false when no ad controller instance exists.
			return JAdController.IsAdsdisable;
		}
		return false;
	}

	/// <summary>
	/// To make IAP purchase
	/// </summary>
	public void PurchaseItem(int no)
	{
		if (JInApp.instance) 
		{
			JInApp.instance.PurchaseItem (no);
		}
	}

	#endregion 

	/// <summary>
	/// Calling back item purchased.
	/// </summary>
	/// <param name="_itemNo">Item no.</param>
	public void CallBackItemPurchased(int _itemNo)
	{
		// Item 1 is the no-ads pack; the menu is told about every item number.
		if (_itemNo == 1) 
		{
			if (JAdController.instance) 
			{
				JAdController.instance.NoAdsPurchasedSucc ();
			}
		}

		if (Menu.instance) 
		{
			Menu.instance.OnCallBackPurchasedItem (_itemNo);
		}
	}
}
