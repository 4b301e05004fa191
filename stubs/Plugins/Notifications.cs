// Stand-in for the notification and push plugins: scheduled local notifications are kept (id,
// title, text, delay) until cancelled; popup and toast print; the cloud service and OneSignal init.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Both singletons are made on first use. Ids count up from 1 for each run, cancelling only removes
/// entries from Scheduled, and nothing is ever delivered.
/// </summary>
public class UM_LocalNotification { public int Id, Delay; public string Title, Text; }

public class UM_NotificationController
{
	static UM_NotificationController _instance;
	public static UM_NotificationController Instance => _instance ??= new UM_NotificationController();

	/// <summary>Scheduled and not cancelled.</summary>
	public List<UM_LocalNotification> Scheduled = new List<UM_LocalNotification>();
	int lastId;

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		Scheduled.Add(new UM_LocalNotification { Id = ++lastId, Title = title, Text = message, Delay = seconds });
		Debug.Log("[notifications] scheduled " + lastId + " in " + seconds + " s: " + title + ": " + message);
		return lastId;
	}

	public void CancelLocalNotification(int id) => Debug.Log("[notifications] cancel " + id + ": " + Scheduled.RemoveAll(x => x.Id == id) + " removed");
	public void CancelAllLocalNotifications() { Debug.Log("[notifications] cancel all: " + Scheduled.Count + " removed"); Scheduled.Clear(); }
	public void ShowNotificationPoup(string title, string message) => Debug.Log("[notifications] popup: " + title + ": " + message);
}

public class AndroidNotificationManager
{
	static AndroidNotificationManager _instance;
	public static AndroidNotificationManager Instance => _instance ??= new AndroidNotificationManager();
	public void ShowToastNotification(string message) => Debug.Log("[notifications] toast: " + message);
}

public class GoogleCloudMessageService
{
	static GoogleCloudMessageService _instance;
	public static GoogleCloudMessageService Instance => _instance ??= new GoogleCloudMessageService();
	public bool IsInited { get; private set; }
	public void Init() { IsInited = true; Debug.Log("[push] init"); }
}

public class OSNotificationOpenedResult { }

/// <summary>No push arrives here, so the opened handler is never called.</summary>
public static class OneSignal
{
	public enum OSInFocusDisplayOption { InAppAlert, Notification }
	static OSInFocusDisplayOption display;

	public static OSInFocusDisplayOption inFocusDisplayType
	{
		get => display;
		set { display = value; Debug.Log("[push] in-focus display: " + value); }
	}

	/// <summary>
	/// googleProjectNumber is dropped here, while the OneSignal SDK uses it to register for Android
	/// push.
	/// </summary>
	public static Builder StartInit(string appId, string googleProjectNumber) => new Builder { appId = appId };

	public class Builder
	{
		internal string appId;
		public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) => this;
		public void EndInit() => Debug.Log("[push] onesignal init: " + appId);
	}
}
