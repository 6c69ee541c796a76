/*
 * Shows the friends list. Each time the panel opens it clears the content, shows the info text
 * only when there are no friends and makes one UIFriendsItem row per friend. The friends button
 * calls SocialManager's invite.
 */
using Fx;
using UnityEngine;
using UnityEngine.UI;

public class UIFacebookFriendsPanel : UIBasePanel
{
	public RectTransform friendPref;
	public RectTransform content;
    public Text textInfo;
    public string currentFriendSendLive = string.Empty;

    public void OnClickFriendsButton()
    {
        SocialManager.inst.IviteFriend();
    }

    protected override void OnShow()
    {
        foreach (Transform child in content)
        {
            Destroy(child.gameObject);
        }

        if (SocialManager.inst.dicFriend.Count == 0)
        {
            textInfo.gameObject.SetActive(true);
        }
        else
        {
            textInfo.gameObject.SetActive(false);
        }

        foreach (var friend in SocialManager.inst.dicFriend.Values)
        {
            RectTransform go = Instantiate(friendPref);
            go.SetParent(content, false);
            UIFriendsItem myFriend = go.GetComponent<UIFriendsItem>();
            myFriend.Init(friend);
        }
    }
}
