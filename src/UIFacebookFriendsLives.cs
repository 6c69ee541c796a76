/*
 * Lists the lives that friends have sent; each show clears the content and makes one row per gift.
 * On VK, rows come from the VkLives map of gift id to sender, with the friend's photo and a
 * localized name when a matching friend exists. Otherwise rows come from the Lives list of request
 * dictionaries, with name and picture read from the matching friend record.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFacebookFriendsLives : UIBasePanel
{
	public RectTransform friendPref;
	public RectTransform content;
	

	public void OnClickFriendsButton()
    {
    }

    protected override void OnShow()
    {
		foreach (Transform child in content)
		{
			Destroy(child.gameObject);
		}

        if (SocialManager.inst.social == SocialManager.SocialType.vk)
        {
            if (SocialManager.inst.VkLives.Count > 0)
            {
                foreach (string giftId in SocialManager.inst.VkLives.Keys)
                {
                    RectTransform go = Instantiate(friendPref);
                    go.SetParent(content, false);
                    UIFriendsLive live = go.GetComponent<UIFriendsLive>();
                    // The raw sender value stays as the name unless a friend matches below.
                    live.username.text = SocialManager.inst.VkLives[giftId];
                    live.id = giftId;
                    foreach (string friendId in SocialManager.inst.dicFriend.Keys)
                    {
                        // Friend keys carry a vk prefix, so a sender 123 matches the key vk123.
                        if (friendId == "vk" + SocialManager.inst.VkLives[giftId])
                        {
                            live.iconURL = SocialManager.inst.dicFriend[friendId].photoURL;
							
		
							live.LoadIcon();

                            live.username.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("SMSName"), SocialManager.inst.dicFriend[friendId].name);
                            break;
                        }
                    }
                    
                }
            }
        }
        else
        {
            foreach (Dictionary<string, object> live in SocialManager.inst.Lives)
            {
                RectTransform go = Instantiate(friendPref);
                go.SetParent(content, false);


                // Each request is a set of nested dictionaries: from holds the sender's id, while
                // the request's own id is stored on the row.
                var jFrom = (Dictionary<string, object>)live["from"];
                var uid = (string)jFrom["id"];
                var friend = SocialManager.inst.GetFriend(uid);
                // The row has already been made, so an unknown sender's row is destroyed.
                if (friend == null)
                {
                    Destroy(go.gameObject);
                    continue;
                }
                // The picture URL sits at picture.data.url in the friend record.
                var pic = (Dictionary<string, object>)friend["picture"];
                var picData = (Dictionary<string, object>)pic["data"];

                UIFriendsLive fr = go.GetComponent<UIFriendsLive>();
                fr.username.text = (string)friend["first_name"] + " " + (string)friend["last_name"];
                fr.id = (string)live["id"];
                fr.iconURL = (string)picData["url"];
                fr.LoadIcon();
            }
        }
    }
}
