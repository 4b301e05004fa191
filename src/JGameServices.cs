/*
 * Wraps the Google Play Games plugin for sign-in, achievements, one leaderboard and a +1 button,
 * and exposes a static instance set in Awake so other scripts can reach it. Achievement unlocks
 * map a caller's index onto the ACHID array, and scores are always sent to the single
 * LEADERBOARD_ID board. Opening the achievements or leaderboards UI while disconnected only starts
 * a sign-in and returns, so the caller must ask again once connected. SetGPlus must build the +1
 * button before ShowGPlus or HideGplus have any effect.
 */
using UnityEngine;

public class JGameServices : MonoBehaviour {

	//Achievements

	public static JGameServices instance;

	/// <summary>
	/// UnlockAchivements indexes this array, so the order of the entries is the index that callers
	/// pass.
	/// </summary>
	private string[] ACHID =  { "CgkItcajossLEAIQAA" , "CgkItcajossLEAIQAQ" ,"CgkItcajossLEAIQAg","CgkItcajossLEAIQAw",
		"CgkItcajossLEAIQBA",
		"CgkItcajossLEAIQBQ",
		"CgkItcajossLEAIQBQ"};

	//Leader Boards

	//CgkItcajossLEAIQBg  leaderboard_best_defender
	private const string LEADERBOARD_ID = "CgkItcajossLEAIQBg";
	private const string LEADERBOARD_NAME = "leaderboard_best_defender";

	private AN_PlusButton PlusButton ;

	/// <summary>
	/// The app's store page, given to each +1 button that SetGPlus creates.
	/// </summary>
	private string PlusUrl = string.Empty;

	void Awake()
	{
		PlusUrl = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
		instance = this;
	}
	void Start () 
	{
		// The handler only logs the outcome and keeps no connection state, so IsConnected asks the
		// plugin again on every call.
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
	}


	public bool IsConnected()
	{
		if (!GooglePlayConnection.CheckState ()) 
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// siging to gooogle play services
	/// </summary>
	public void SignIn()
	{
		GooglePlayConnection.Instance.Connect();
	}

	/// <summary>
	/// signOut google play services
	/// </summary>
	public void SignOut()
	{
		GooglePlayConnection.Instance.Disconnect();
	}

	/// <summary>
	/// unlock  and Show the achievements.
	/// </summary>
	public void ShowAchivements()
	{
		if (!GooglePlayConnection.CheckState ()) 
		{
			SignIn ();
			return;
		}
		GooglePlayManager.Instance.ShowAchievementsUI();
	}


	/// <summary>
	/// Unlocks the achivements.
	/// </summary>
	/// <param name="Ach_Index">Ach index.</param>
	public void UnlockAchivements(int Ach_Index)
	{
		// Only the upper bound is checked: with seven entries, an index of 7 or more is dropped
		// without an unlock or a message.
		if (Ach_Index < ACHID.Length) 
		{
			GooglePlayManager.Instance.UnlockAchievementById (ACHID[Ach_Index]);
		}
	}

	/// <summary>
	/// Resets all unlcooked achivments.
	/// </summary>
	public void ResetAllAchivements()
	{
		GooglePlayManager.Instance.ResetAllAchievements();
	}

	/// <summary>
	/// To Show the Leader board. Place in main thread
	/// </summary>
	public void ShowLeaderBoard()
	{
		if (!GooglePlayConnection.CheckState ()) 
		{
			SignIn ();
			return;
		}
		// The handler is added again on every call because OnLeaderBoardsLoaded removes itself
		// when it runs.
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		GooglePlayManager.Instance.ShowLeaderBoardsUI();
	}

	/// <summary>
	/// Submits the score into leader board.
	/// </summary>
	/// <param name="_score">Score.</param>
	public void SubmitScore(int _score)
	{
		// Unlike the UI methods, this does not check the connection or start a sign-in first.
		GooglePlayManager.Instance.SubmitScoreById(LEADERBOARD_ID,_score, string.Empty);
	}

	public void SetGPlus(float x,float y)
	{
		// Each call builds a new button; the previous one is hidden first.
		if (PlusButton != null)
			PlusButton.Hide();
		PlusButton =   new AN_PlusButton(PlusUrl, AN_PlusBtnSize.SIZE_STANDARD, AN_PlusBtnAnnotation.ANNOTATION_BUBBLE);
		PlusButton.SetGravity(TextAnchor.UpperLeft);
		// The coordinates are truncated to whole pixels from the upper-left anchor. For example,
		// JAllCalls.SetGPlus() on a 1920x1080 screen gives 1920*0.005 = 9.6, truncated to 9, and
		// 1080*0.9 = 972.
		PlusButton.SetPosition((int)x,(int)y);
		// The new button starts hidden, so the caller decides when ShowGPlus displays it.
		PlusButton.Hide();

	}

	public void ShowGPlus()
	{
		if (PlusButton != null) 
		{
			PlusButton.Show ();
		}
	}
	public void HideGplus()
	{
		if (PlusButton != null) 
		{
			PlusButton.Hide ();
		}
	}
	// Update is called once per frame
	void Update () 
	{

	}

	private void ActionConnectionResultReceived(GooglePlayConnectionResult result) 
	{
		if(result.IsSuccess) 
		{
			//Done! 
			Debug.Log("Connected!");
		} 
		else 
		{
			//Lets see why
			Debug.Log("Cnnection failed with code: " + result.code.ToString());
		}
	}

	void OnAchivmentsLoaded(GooglePlayResult result) 
	{
		GooglePlayManager.ActionAchievementsLoaded -= OnAchivmentsLoaded;
		if(result.IsSucceeded) 
		{
		
			foreach(GPAchievement a in GooglePlayManager.Instance.Achievements) 
			{
				Debug.Log(a.Id);
				Debug.Log(a.Name);
				Debug.Log(a.Description);
				Debug.Log(a.Type);
				Debug.Log(a.State);
				Debug.Log(a.CurrentSteps);
				Debug.Log(a.TotalSteps);
			}
			Debug.Log("Total Achievements:" + GooglePlayManager.Instance.Achievements.Count.ToString());
		} 
		else 
		{
			AN_PoupsProxy.showMessage("Achievments Loaded error: ", result.Message, AndroidDialogTheme.ThemeDeviceDefaultDark);
		}
	}

	void OnLeaderBoardsLoaded(GooglePlayResult result) 
	{
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
		if(result.IsSucceeded) 
		{


			if(GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID) == null) 
			{
				AN_PoupsProxy.showMessage("Leader boards loaded", "CgkItcajossLEAIQBg not found in leader boards list", AndroidDialogTheme.ThemeDeviceDefaultDark);
				return;
			}
			// Shows the current player's all-time score among friends on LEADERBOARD_ID, converted
			// to text from LongScore.
			AN_PoupsProxy.showMessage(LEADERBOARD_NAME + "  score", GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS).LongScore.ToString(), AndroidDialogTheme.ThemeDeviceDefaultDark);
		} 
		else 
		{
			AN_PoupsProxy.showMessage("Leader-Boards Loaded error: ", result.Message, AndroidDialogTheme.ThemeDeviceDefaultDark);
		}
	}

}
