// Stand-in for the Unity Ads plugin: supported; ready once initialised; Show plays the video and
// reports Finished to the result callback (Failed before initialising).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions { public Action<ShowResult> resultCallback; }

	public static class Advertisement
	{
		static string gameId;
		public static bool isSupported => true;
		public static bool IsReady() => gameId != null;
		public static void Initialize(string id) { gameId = id; Debug.Log("[unityads] initialized: " + id); }

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log((IsReady() ? "[unityads] video shown: " : "[unityads] not initialized, failed: ") + zoneId);
			options?.resultCallback?.Invoke(IsReady() ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
