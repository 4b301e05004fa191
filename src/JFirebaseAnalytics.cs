using UnityEngine;
using SA.Analytics.Google;
using SA.Analytics.Firebase;

/// <summary>
/// Sends screen, social and event hits when useAnalytics is set in the inspector.
/// </summary>
public class JFirebaseAnalytics : MonoBehaviour 
{
	public static JFirebaseAnalytics instance;


	private int watchCount = 0;


	public bool useAnalytics = true;

	void Awake()
	{
		instance = this;

		//initlize analytics

		if (useAnalytics) 
		{
			// Tracking starts in Awake, so the inspector flag is read before any hit.
			Manager.StartTracking ();
			Analytics.Init ();
		}
	}

	private void BuildEvent()
	{
		Manager.Client.CreateHit(HitType.PAGEVIEW);

		Manager.Client.SetDocumentHostName("" + Application.bundleIdentifier);
		Manager.Client.SetDocumentPath("/home");
		Manager.Client.SetDocumentTitle("homepage");
		Manager.Client.Send();
	}



	/// <summary>
	/// sends track for social with particular page
	/// </summary>
	/// <param name="atPage">At page.</param>
	public void SocialHit(string atPage)
	{
		if (!useAnalytics) 
		{
			return;
		}
		Manager.Client.SendSocialHit("like", "facebook", "/"+atPage);
	}


	/// <summary>
	/// sends track for video watch reward
	/// </summary>
	public void VideoWatched()
	{
		if (!useAnalytics) 
		{
			return;
		}

		// The event value is the count of rewards in this session, starting at 1.
		watchCount++;

		Manager.Client.SendEventHit("video", "play", "Reward", watchCount, false);
	}

	/// <summary>
	/// sends track for user at perticular page 
	/// </summary>
	/// <param name="atPage">At page.</param>
	public void UserAtPage(string atPage)
	{
		if (!useAnalytics) 
		{
			return;
		}
		Manager.Client.SendScreenHit(atPage);
	}

}
