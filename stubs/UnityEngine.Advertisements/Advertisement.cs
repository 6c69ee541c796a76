// Stand-in for Unity Ads (headless): no ad is ready unless the host's setting (the player's --ads) or
// a test called Advertisement.TestSetReady; Show answers the result so set (Failed when no ad is
// ready). StandIn.Reset makes none ready.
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
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool s_Ready;
		static ShowResult s_Result = ShowResult.Failed;

		static Advertisement()
		{
			StandIn.OnReset.Add(() => TestSetReady(false, ShowResult.Failed));
		}

		public static void TestSetReady(bool ready, ShowResult result)
		{
			s_Ready = ready;
			s_Result = result;
		}

		public static bool IsReady(string placementId = null)
		{
			return s_Ready;
		}

		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(s_Ready ? s_Result : ShowResult.Failed);
		}
	}
}
