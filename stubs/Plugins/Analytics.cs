// Stand-in for the Google and Firebase analytics plugins: tracking starts; each hit prints with its
// fields (marked dropped before tracking starts).
using UnityEngine;

namespace SA.Analytics.Google
{
	public enum HitType { PAGEVIEW }

	public static class Manager
	{
		static Client _client;
		public static Client Client => _client ??= new Client();
		public static bool IsTracking { get; private set; }
		public static void StartTracking() { IsTracking = true; Debug.Log("[analytics] tracking started"); }
		internal static void Hit(string hit) => Debug.Log("[analytics] " + (IsTracking ? "" : "dropped: ") + hit);
	}

	public class Client
	{
		string hit;
		public void CreateHit(HitType type) { hit = type + " hit:"; }
		public void SetDocumentHostName(string host) { hit += " host=" + host; }
		public void SetDocumentPath(string path) { hit += " path=" + path; }
		public void SetDocumentTitle(string title) { hit += " title=" + title; }
		public void Send() => Manager.Hit(hit);
		public void SendSocialHit(string action, string network, string target) => Manager.Hit("social hit: " + action + " " + network + " " + target);
		/// <summary>
		/// The nonInteraction flag is ignored, and the hit is only printed.
		/// </summary>
		public void SendEventHit(string category, string action, string label, int value, bool nonInteraction) => Manager.Hit("event hit: " + category + " " + action + " " + label + " " + value);
		public void SendScreenHit(string screen) => Manager.Hit("screen hit: " + screen);
	}
}

namespace SA.Analytics.Firebase
{
	public static class Analytics
	{
		public static void Init() => Debug.Log("[analytics] firebase init");
	}
}
