// Stand-in for the Heyzap ads plugin: an interstitial's or incentivized ad's Fetch(tag) makes the
// tag available for that kind (it stays so, as the SDK refetches), and only a fetched kind shows.
// An ad shows from its Show until the next frame, when an incentivized one reports
// incentivized_result_complete to the listener; OnBackPressed is true while one shows.
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		internal static bool started, showing;

		public static void Start(string publisherId, int flags) { started = true; Debug.Log("[heyzap] started: " + publisherId); }
		public static void ShowMediationTestSuite() => Debug.Log("[heyzap] mediation test suite shown");

		public static bool OnBackPressed()
		{
			Debug.Log("[heyzap] back pressed: " + (showing ? "ad showing" : "no ad"));
			return showing;
		}

		internal static List<string> Fetch(List<string> fetched, string kind, string tag)
		{
			fetched = fetched ?? new List<string>();
			if (started && !fetched.Contains(tag))
				fetched.Add(tag);
			Debug.Log("[heyzap] fetch " + kind + tag + ": " + (started ? "available" : "not started"));
			return fetched;
		}

		internal static void ShowOneFrame(System.Action after)
		{
			showing = true;
			Engine.Later(() => { showing = false; after?.Invoke(); });
		}
	}

	public class HZShowOptions { public string Tag; }
	public class HZIncentivizedShowOptions : HZShowOptions { }

	public class HZBannerShowOptions : HZShowOptions
	{
		public const string POSITION_TOP = "top";
		public string Position;
	}

	public static class HZInterstitialAd
	{
		static List<string> fetched;

		public static void Fetch(string tag) => fetched = HeyzapAds.Fetch(fetched, "", tag);

		public static bool IsAvailable(string tag) => fetched != null && fetched.Contains(tag);

		public static void Show()
		{
			bool any = fetched != null && fetched.Count > 0;
			Debug.Log(any ? "[heyzap] interstitial shown" : "[heyzap] no interstitial fetched");
			if (any)
				HeyzapAds.ShowOneFrame(null);
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);
		static AdDisplayListener listener;
		static List<string> fetched;

		public static void Fetch(string tag) => fetched = HeyzapAds.Fetch(fetched, "incentivized ", tag);

		public static bool IsAvailable(string tag) => fetched != null && fetched.Contains(tag);

		public static void SetDisplayListener(AdDisplayListener l) { listener = l; }

		public static void ShowWithOptions(HZIncentivizedShowOptions options)
		{
			string tag = options?.Tag;
			bool ready = IsAvailable(tag);
			Debug.Log((ready ? "[heyzap] incentivized shown: " : "[heyzap] no incentivized fetched: ") + tag);
			if (ready)
				HeyzapAds.ShowOneFrame(() =>
				{
					Debug.Log("[heyzap] incentivized complete: " + tag);
					listener?.Invoke("incentivized_result_complete", tag);
				});
		}
	}

	public static class HZBannerAd
	{
		/// <summary>Where the banner shows; null while hidden.</summary>
		public static string Position { get; private set; }

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			Position = options?.Position ?? "bottom";
			Debug.Log("[heyzap] banner shown: " + Position);
		}

		public static void Hide() { Position = null; Debug.Log("[heyzap] banner hidden"); }
	}
}
