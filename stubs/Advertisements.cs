// Stand-in for the Unity ad service (UnityEngine.Advertisements): no ad is shown. Whether an ad is
// ready and the result it gives are plain settings, ready and Finished unless set.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool IsReady(string placementId)
		{
			return ready;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Ad " + placementId + ": " + result);
			options.resultCallback?.Invoke(result);
		}
	}
}
