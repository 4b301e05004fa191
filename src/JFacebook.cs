using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wraps the social plugin: init, login, user and friends data, and feed sharing.
/// </summary>
public class JFacebook : MonoBehaviour 
{
	public static JFacebook instance;

	private bool IsAuntificated  = false;
	private bool IsUserInfoLoaded = false;			//is user data loaded
	[HideInInspector]
	public Image fbUserImage;						//working image for b load prof imag
	[HideInInspector]
	public Sprite _UserProfileImage;				//user profile img
	private bool IsFrindsInfoLoaded = false;		//are user friends load

	private string status = "Ready";				//current status - changes when process some actions
	private string lastResponse = string.Empty;		//last result body

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Subscribed before Init so the completion callback is not missed.
		SPFacebook.OnInitCompleteAction += OnInit;
		SPFacebook.OnFocusChangedAction += OnFocusChanged;
		SPFacebook.Instance.Init();
	}

	/// <summary>
	/// Sign into facebook
	/// </summary>
	public void SignIn()
	{
		if(SPFacebook.Instance.IsInited)
		{
			// Removed first, so repeated sign-ins keep one OnAuth handler.
			SPFacebook.OnAuthCompleteAction -= OnAuth;
			SPFacebook.OnAuthCompleteAction += OnAuth;
			SPFacebook.Instance.Login();
		}
		else
		{
			// Not yet inited: starts init instead of logging in, so the caller must sign in again
			// afterwards.
			OnInit();
		}
	}

	/// <summary>
	/// out from facebook session
	/// </summary>
	public void SignOut()
	{
		SPFacebook.Instance.Logout();
	}

	/// <summary>
	/// Load user data
	/// </summary>
	public void LoadUserData()
	{
		if(SPFacebook.Instance.IsLoggedIn)
		{
			// The handler removes itself on completion, so each request adds exactly one.
			SPFacebook.OnUserDataRequestCompleteAction += OnUserDataLoaded; 
			SPFacebook.Instance.LoadUserData();
		}
		else
		{
			// Not logged in: only logs in; the data must be requested again afterwards.
			SignIn();
		}
	}
	public void LoadFriendsInfo(int limit)
	{
		if(SPFacebook.Instance.IsLoggedIn)
		{
			SPFacebook.OnFriendsDataRequestCompleteAction += OnFriendsDataLoaded;
			SPFacebook.Instance.LoadFrientdsInfo(limit);
		}
		else
		{
			SignIn();
		}
	}

	/// <summary>
	/// Gets friends.
	/// </summary>
	public void GetFriendsList()
	{

		foreach(FB_UserInfo user in SPFacebook.Instance.friendsList)
		{
			
		}
	}

	void Update()
	{

	}

	public void OnInit()
	{
		// Already logged in means init has completed, so nothing is re-run.
		if(SPFacebook.Instance.IsLoggedIn) 
		{



			return;
		}
		SPFacebook.Instance.Init();

	}

	private void OnAuth(FB_Result result) 
	{
		if (SPFacebook.Instance.IsLoggedIn) 
		{
			IsAuntificated = true;
			return;
		}
	}

	/// <summary>
	/// Freezes game time while the social dialog has focus and restores normal speed when focus
	/// returns.
	/// </summary>
	private void OnFocusChanged(bool focus) 
	{
		if(!focus) 
		{
			//pause time to freeze your game :) 
			Time.timeScale = 0f;
			return;
		} 
		//resume game

		Time.timeScale = 1f;

	}
		
	//--------------------------------------
	// EVENTS
	//--------------------------------------

	/// <summary>
	/// Raises the user data loaded event.
	/// after user data is loaded
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnUserDataLoaded(FB_Result result) 
	{
		SPFacebook.OnUserDataRequestCompleteAction -= OnUserDataLoaded;
		if(result.Error == null) 
		{

			IsUserInfoLoaded = true;

			// Loads the square image and reads that same size back; an image still loading is left
			// out.
			SPFacebook.Instance.userInfo.LoadProfileImage(FB_ProfileImageSize.square);
			Texture2D playerPitc = SPFacebook.Instance.userInfo.GetProfileImage(FB_ProfileImageSize.square);

			if (playerPitc)
				ConvertTextureToSprite (playerPitc, out _UserProfileImage);
			return;
		}

		Debug.Log("Opps, user data load failed, something was wrong");			
	
	}

	/// <summary>
	/// Raises the friends data loaded event.
	/// </summary>
	/// <param name="res">Result.</param>
	private void OnFriendsDataLoaded(FB_Result res) 
	{
		SPFacebook.OnFriendsDataRequestCompleteAction -= OnFriendsDataLoaded;
		if(res.Error == null) 
		{
			//image is new, load it
			foreach(FB_UserInfo user in SPFacebook.Instance.friendsList) 
			{
				user.LoadProfileImage(FB_ProfileImageSize.square);
			}
			IsFrindsInfoLoaded = true;
			return;
		} 
		Debug.Log("Opps, friends data load failed, something was wrong");
	}

	private void ConvertTextureToSprite(Texture2D fromTexture,out Sprite toSprite)
	{
		// Sprite covers the whole texture with a centred pivot.
		Rect rect = new Rect(0f,0f,fromTexture.width,fromTexture.height);
		Vector2 pivotPoint = new Vector2 (0.5f, 0.5f);
		toSprite = Sprite.Create(fromTexture, rect, pivotPoint);
	}
	//--------------------------------------
	// PROPERTIES
	//--------------------------------------

	protected string Status 
	{
		get { return status;}
		set { status = value;}
	}

	protected Texture2D LastResponseTexture { get; set; }

	protected string LastResponse 
	{
		get { return lastResponse;}
		set { lastResponse =  value;}
	}

	//--------------------------------------------

	public void PostMsg()
	{
		PostWithAuthCheck();
	}

	/// <summary>
	/// Checks if 
	/// user is logedIn with valid auth token
	/// and post message
	/// </summary>
	public void PostWithAuthCheck()
	{
		SPFacebook fb = SPFacebook.Instance;

		string url = "https://play.google.com/store/apps/details?id="+Application.bundleIdentifier;

		// Needs JAdController.instance present for the picture link.
		fb.FeedShare(string.Empty, url,
			Application.productName,
				"I thought up a witty tagline about this Game ",
				"Best #androidgames by "+Application.companyName,// your shared link picture 
				JAdController.instance.fbImageLink+"feature.jpg",string.Empty,string.Empty,string.Empty);

	}
}
