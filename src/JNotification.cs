using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Local reminder scheduling plus optional push setup.
/// </summary>
public class JNotification : MonoBehaviour {

	public static JNotification instance;

	public bool isOnSignalPush = true;

	private System.Action<string, Dictionary<string, object>, bool> ActionGameThriveNotificationReceived;

	private int LastNotificationId;
	[HideInInspector]
	public int dailyrewardId = 4;
	/// <summary>
	/// Ids of the three reminders that are cleared and rescheduled on each start.
	/// </summary>
	private int[] nIds = new int[]{0,1,2};
	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		if (isOnSignalPush) 
		{
			GoogleCloudMessageService.Instance.Init();
			OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null).HandleNotificationOpened(HandleNotificationOpened).EndInit(); 
			OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

			ActionGameThriveNotificationReceived += HandleNotification;
		}
		// Old reminders are cleared before new ones are set so they do not pile up on each launch.
		ClearHoursNotification ();
		// Scheduling is delayed half a second after the clear.
		Invoke ("SetFreshNotification",.5f);
	
	}

	/// <summary>
	/// Sets the fresh notification.
	/// </summary>
	public void SetFreshNotification()
	{
		if (!NotificationOnOff.IsNotification())
			return;
		// 5 hours is 18000 seconds; the two others fire at 38 hours, 136800 seconds.
		ScheduleLocalNotification("Time for fun, Tap to play ",5*60*60,nIds[0]);
		ScheduleLocalNotification("You are the best Defender, Tap to play",38*60*60,nIds[1]);
		ScheduleLocalNotification("Few Levels are Left Tap to complete know",38*60*60,nIds[2]);
	
	}

	/// <summary>
	/// Clears the hours notification.
	/// </summary>
	public void ClearHoursNotification()
	{
		for (int i = 0; i < nIds.Length; i++)
		{
			// Cancels the id the controller gave each reminder when it was last scheduled.
			UM_NotificationController.Instance.CancelLocalNotification(PlayerPrefs.GetInt("NotificationId" + nIds[i]));
		}
			
	}






	public void ShowNotificationPopUp()
	{
		UM_NotificationController.Instance.ShowNotificationPoup("Hello", "Notification popup test");
	}

	/// <summary>
	/// Schedules the local notification. idid is optional param
	/// </summary>
	public void ScheduleLocalNotification(string msg,int _seconds,int id)
	{
		if (!NotificationOnOff.IsNotification())
			return;

		// The controller gives the id, not the one requested; it is kept for CancleLastNotification
		// and saved under the requested one for ClearHoursNotification.
		LastNotificationId =  UM_NotificationController.Instance.ScheduleLocalNotification(Application.productName, msg,_seconds);
		PlayerPrefs.SetInt("NotificationId" + id, LastNotificationId);
	}

	/// <summary>
	/// Cancles the last notification.
	/// </summary>
	public void CancleLastNotification()
	{
		UM_NotificationController.Instance.CancelLocalNotification(LastNotificationId);
	}

	/// <summary>
	/// Cancles all notification.
	/// </summary>
	public void CancleAllNotification()
	{
		UM_NotificationController.Instance.CancelAllLocalNotifications();
	}

	/// <summary>
	/// Toasts the message.
	/// </summary>
	public void ToastMessage(string msg)
	{
		AndroidNotificationManager.Instance.ShowToastNotification(msg);
	}

	void Update()
	{
		
	}

	private void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) 
	{

			
		// Push payloads may carry no extra data.
		if(additionalData != null) 
		{

			if(additionalData.ContainsKey("discount"))
			{
				
			}
			if(additionalData.ContainsKey("bonusCredits"))
			{
				
			}
			
			
		}
	}

	static void HandleNotificationOpened(OSNotificationOpenedResult result) { }
}
