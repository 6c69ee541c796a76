/*
 * Starts the Facebook SDK when the panel shows, if it is not yet started, and logs in through
 * SocialManager on connect.
 */
using Facebook.Unity;
using UnityEngine;

public class UIFacebookPanel : UIBasePanel
{
	protected override void OnShow()
	{
        if (!FB.IsInitialized)
        {
            FB.Init(null, null, null);
        }
	}

    public void OnClickConnectBtn()
    {
        SocialManager.inst.Login();
    }
}
