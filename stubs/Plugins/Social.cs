// Stand-in for the Facebook plugin: Init inits once and reports it; Login/Logout; user data and a
// few plain friends; blank profile pictures loaded per size when asked; FeedShare prints the
// post. No dialog takes the focus here, so OnFocusChangedAction is never raised.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every call finishes at once and raises its event before returning. Login succeeds only after
/// Init, and user and friend data load only while logged in, with at most three friends whatever
/// the limit.
/// </summary>
public enum FB_ProfileImageSize { large, square }
public class FB_Result { public string Error; } // null on success

public class FB_UserInfo
{
	public string Id, Name;
	Dictionary<FB_ProfileImageSize, Texture2D> images = new Dictionary<FB_ProfileImageSize, Texture2D>();

	public void LoadProfileImage(FB_ProfileImageSize size)
	{
		int side = size == FB_ProfileImageSize.large ? 200 : 50;
		images[size] = new Texture2D(side, side);
		Debug.Log("[social] profile image loaded: " + Name + " " + size);
	}

	public Texture2D GetProfileImage(FB_ProfileImageSize size) => images.TryGetValue(size, out Texture2D t) ? t : null;
}

public class SPFacebook
{
	static SPFacebook _instance;
	public static event Action OnInitCompleteAction;
#pragma warning disable 67
	public static event Action<bool> OnFocusChangedAction;
#pragma warning restore 67
	public static event Action<FB_Result> OnAuthCompleteAction, OnUserDataRequestCompleteAction, OnFriendsDataRequestCompleteAction;
	public static SPFacebook Instance => _instance ??= new SPFacebook();

	public bool IsInited { get; private set; }
	public bool IsLoggedIn { get; private set; }
	public FB_UserInfo userInfo { get; private set; }
	public List<FB_UserInfo> friendsList { get; private set; } = new List<FB_UserInfo>();

	static void Report(Action<FB_Result> action, bool ok, string line, string error)
	{
		Debug.Log("[social] " + (ok ? line : error));
		action?.Invoke(new FB_Result { Error = ok ? null : error });
	}

	public void Init()
	{
		if (IsInited)
			return;
		IsInited = true;
		Debug.Log("[social] inited");
		OnInitCompleteAction?.Invoke();
	}

	public void Login()
	{
		IsLoggedIn = IsInited;
		Report(OnAuthCompleteAction, IsLoggedIn, "logged in", "login failed: not inited");
	}

	public void Logout() { IsLoggedIn = false; Debug.Log("[social] logged out"); }

	public void LoadUserData()
	{
		if (IsLoggedIn)
			userInfo = new FB_UserInfo { Id = "1", Name = "Player" };
		Report(OnUserDataRequestCompleteAction, IsLoggedIn, "user data: Player", "user data failed: not logged in");
	}

	public void LoadFrientdsInfo(int limit)
	{
		if (IsLoggedIn)
		{
			friendsList = new List<FB_UserInfo>();
			for (int i = 1; i <= 3 && i <= limit; i++)
				friendsList.Add(new FB_UserInfo { Id = (i + 1).ToString(), Name = "Friend " + i });
		}
		Report(OnFriendsDataRequestCompleteAction, IsLoggedIn, "friends: " + friendsList.Count, "friends failed: not logged in");
	}

	/// <summary>
	/// No share dialog opens and no event is raised. toId, actionName, actionLink and reference are
	/// ignored.
	/// </summary>
	public void FeedShare(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName, string actionLink, string reference)
	{
		Debug.Log(IsInited ? "[social] post: " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link + " | " + picture : "[social] post failed: not inited");
	}
}
