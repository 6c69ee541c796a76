/*
 * A friend entry in the lives list. Clicking it opens the full-life panel when lives are above 4;
 * otherwise it asks SocialManager to remove the gift with this id. LoadIcon downloads iconURL into
 * the icon sprite with a coroutine, and only when the URL is not empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIFriendsLive : MonoBehaviour {

	public string id;
	public Text username;
	public Image icon;
	public string  iconURL;

	public void OnClickLive()
	{

		if (GameSave.inst.numLife > 4)
		{
			UIMap.current.livePanel.Hide();
			UIMap.current.fullLifePanel.Show();
			Debug.Log("Live is full");
		}
		else
		{
			Debug.Log("RemoveGift");
			SocialManager.inst.RemoveGift(id);
		}
	}

	public void LoadIcon()
	{
		if (iconURL != string.Empty)
		{
			StartCoroutine(Load());
		}
	}

	IEnumerator Load()
	{
		WWW www = new WWW(iconURL);
		yield return www;
		// A failed download keeps the icon; the sprite pivot is the texture centre.
		if (www.error != null) yield break;
		icon.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f);
	}
}
