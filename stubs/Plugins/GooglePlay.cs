// Stand-in for the Google Play services plugin: a sign-in stand-in; the best score is kept per
// board; unlocked achievements are kept until reset; a UI shown reports its load (succeeded while
// connected); the dialog prints; the plus button keeps its position and visibility.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { FRIENDS }
public enum AN_PlusBtnSize { SIZE_STANDARD }
public enum AN_PlusBtnAnnotation { ANNOTATION_BUBBLE }
public enum AndroidDialogTheme { ThemeDeviceDefaultDark }
public class GooglePlayConnectionResult { public bool IsSuccess; public int code; }
public class GooglePlayResult { public bool IsSucceeded; public string Message; }
public class GPScore { public long LongScore; }
public class GPAchievement { public string Id, Name, Description, Type, State; public int CurrentSteps, TotalSteps; }

public class GPLeaderBoard
{
	public long Best;
	/// <summary>
	/// The time span and collection are ignored, so the stored best comes back for any of them.
	/// </summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection) => new GPScore { LongScore = Best };
}

public class GooglePlayConnection
{
	static GooglePlayConnection _instance;
	static bool connected;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static GooglePlayConnection Instance => _instance ??= new GooglePlayConnection();
	public static bool CheckState() => connected;
	public void Disconnect() { connected = false; Debug.Log("[gameservices] disconnected"); }

	public void Connect()
	{
		connected = true;
		Debug.Log("[gameservices] connected");
		// The result is always a success and arrives inside Connect, so listeners added afterwards
		// miss it.
		ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
	}
}

public class GooglePlayManager
{
	static GooglePlayManager _instance;
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded, ActionAchievementsLoaded;
	public static GooglePlayManager Instance => _instance ??= new GooglePlayManager();

	/// <summary>The unlocked achievements.</summary>
	public List<GPAchievement> Achievements = new List<GPAchievement>();
	Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

	public void ShowAchievementsUI() => Show(ActionAchievementsLoaded, "achievements");
	public void ShowLeaderBoardsUI() => Show(ActionLeaderboardsLoaded, "leaderboards");
	public void ResetAllAchievements() { Achievements.Clear(); Debug.Log("[gameservices] achievements reset"); }
	public GPLeaderBoard GetLeaderBoard(string id) => boards.TryGetValue(id, out GPLeaderBoard b) ? b : null;

	static void Show(Action<GooglePlayResult> loaded, string ui)
	{
		bool ok = GooglePlayConnection.CheckState();
		Debug.Log("[gameservices] " + ui + (ok ? " shown" : " not shown: not connected"));
		loaded?.Invoke(new GooglePlayResult { IsSucceeded = ok, Message = ok ? "" : "not connected" });
	}

	public void UnlockAchievementById(string id)
	{
		if (!Achievements.Exists(a => a.Id == id))
			Achievements.Add(new GPAchievement { Id = id, Name = id, Description = "", Type = "standard", State = "unlocked" });
		Debug.Log("[gameservices] achievement unlocked: " + id);
	}

	public void SubmitScoreById(string id, long score, string tag)
	{
		GPLeaderBoard b = GetLeaderBoard(id) ?? (boards[id] = new GPLeaderBoard { Best = score });
		b.Best = Math.Max(b.Best, score);
		Debug.Log("[gameservices] score " + score + " submitted to " + id + ", best " + b.Best);
	}
}

public class AN_PlusButton
{
	public TextAnchor Gravity;
	public int X, Y;
	public bool IsShowing;

	/// <summary>
	/// All three arguments are ignored, and no button appears on screen.
	/// </summary>
	public AN_PlusButton(string url, AN_PlusBtnSize size, AN_PlusBtnAnnotation annotation) { }
	public void SetGravity(TextAnchor gravity) { Gravity = gravity; }
	public void SetPosition(int x, int y) { X = x; Y = y; }
	public void Show() => Set(true);
	public void Hide() => Set(false);
	void Set(bool show) { IsShowing = show; Debug.Log("[gameservices] plus button " + (show ? "shown" : "hidden") + " at " + X + "," + Y + " " + Gravity); }
}

public static class AN_PoupsProxy
{
	/// <summary>
	/// The theme is ignored and no dialog appears; the message is only printed.
	/// </summary>
	public static void showMessage(string title, string message, AndroidDialogTheme theme) => Debug.Log("[gameservices] dialog: " + title + ": " + message);
}
