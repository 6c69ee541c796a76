/*
 * A singleton that shows the rewarded video placement when it is ready and acts on the result. A
 * finished view grants one life, hides the no-lives panel and sends an analytics event. A skipped
 * or failed view only logs and sends its event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour {
	public static UnityAds inst;

	UnityAction<bool> callback;

	void Awake(){
		// A later instance leaves the first one in place.
		if (inst == null) {
			inst = this;
		}
	}

	public bool isReadyAds(){
		return Advertisement.IsReady ("rewardedVideo");
	}
	
	public void ShowRewardedAd()
	{
		// If the ad is not ready, nothing is shown and no result is handled.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");

			GameSave.inst.AddLife (1);
			UIMap.current.noMoreLivesPanel.Hide ();
			Analitics.SendEvent ("AdsComplite", null);

			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			Analitics.SendEvent ("AdsSkipped", null);
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			Analitics.SendEvent ("AdsFailed", null);
			break;
		}
	}
}
