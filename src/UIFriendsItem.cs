/*
 * One row in the friends list. Init shows the friend's name and level, using the stored photo or
 * loading it from its URL. Every second, Check reads the saved time under Time1 plus the friend id
 * and keeps the span left until it. Update shows the send-life button once that span has run out,
 * and the timer while it lasts.
 */
using Fx;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFriendsItem : MonoBehaviour
{
    public Text username;
    public Image icon;
    public string iconURL;

    public GameObject live;
    public Text timer;
    public Text level;

    public SocialManager.FriendInfo friendInfo;

    public void Init(SocialManager.FriendInfo friendInfo)
    {
        this.friendInfo = friendInfo;
        username.text = friendInfo.name;

        iconURL = friendInfo.photoURL;
        if (friendInfo.photo != null)
        {
            icon.sprite = friendInfo.photo;
        }
        else
        {
            LoadIcon();
        }

        level.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("FrendLevel"), friendInfo.level);
    }

	public void Start () 
	{
        InvokeRepeating("Check", 0, 1);
	}

	
    public void LoadIcon()
    {
        if (iconURL != string.Empty)
        {
            StartCoroutine(Load());
        }
    }

    private System.Collections.IEnumerator Load()
    {
        WWW www = new WWW(iconURL);
        yield return www;
        // On a failed download the icon keeps its current sprite.
        if (www.error != null) yield break;
        // The sprite covers the whole texture, with its pivot in the centre.
        icon.sprite = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), Vector2.one * 0.5f);
    }

    public void OnClickWorld()
    {
        SocialManager.inst.selectFriend = friendInfo;
        GameStatistic.SendVar(StatID.VisitFriend, 1);
    }

    public void OnClickLive()
    {
        UIMap.current.uIFacebookFriendsPanel.currentFriendSendLive = friendInfo.id;
        SocialManager.inst.SendGift(friendInfo.id);
    }

    void OnLoadFriend()
    {
        LoadingMenager.inst.Load("FriendMap");
    }

    TimeSpan _timeSpan;

	void Check ()
    {
        string time = GameSave.inst.GetDataStr("Time1" + friendInfo.id, string.Empty);

        if (time != string.Empty)
        {
            DateTime dt = DateTime.Parse(time);

            _timeSpan = dt - DateTime.Now;

            // Only hours and minutes show: 1 day 2 h 5 min left reads 02:05.
            timer.text = string.Format("{0:D2}:{1:D2}", _timeSpan.Hours, _timeSpan.Minutes);
        }
    }

    private void Update()
    {
        // With no saved time, _timeSpan stays zero, so the life button shows.
        live.SetActive(_timeSpan.TotalSeconds <= 0);
        timer.gameObject.SetActive(_timeSpan.TotalSeconds > 0);
    }
}
