/*
 * Offers a rewarded ad when lives run out, showing the ad button only while an ad is ready and
 * reporting each case to analytics.
 */
using UnityEngine;
using UnityEngine.Events;

public class UINoMoreLivesPanel : UIBasePanel
{
    public GameObject adsButton;

    protected override void OnShow()
    {
        if(UnityAds.inst.isReadyAds())
        {
            Analitics.SendEvent("AdsReady", null);
            adsButton.SetActive(true);
        }
        else
        {
            Analitics.SendEvent("AdsNoReady", null);
            adsButton.SetActive(false);
        }
    }

    public void ShowAds()
    {
        Analitics.SendEvent("AdsShow", null);
        UnityAds.inst.ShowRewardedAd();
    }
}
