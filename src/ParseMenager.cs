using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

/// <summary>
/// Client of the game server's save: each save is posted there, and the server copy is fetched at
/// start and, when it differs from the local save, offered in UICheckVersionPanel. The server
/// answers with what was posted, url-encoded fields (data=...).
/// </summary>
public class ParseMenager : MonoBehaviour
{
	public static ParseMenager inst;

	/// <summary>
	/// Set once the server copy has been fetched (or failed); saves are posted only from then on,
	/// so an early save does not overwrite the copy before it is offered.
	/// </summary>
	public bool isPreloaderInit;

	string userId;

	void Awake()
	{
		inst = this;
		userId = SystemInfo.deviceUniqueIdentifier;
	}

	static string Url(string script, string id)
	{
		return string.Format("https://game-server.example/app/{0}.php?id={1}", script, id);
	}

	public IEnumerator PreloaderInit()
	{
		// Signed in, the save is the user's; otherwise the device's.
		if (!string.IsNullOrEmpty(SocialManager.inst.userId))
			userId = SocialManager.inst.userId;
		yield return StartCoroutine(LoadSave());
	}

	public void GetSaveFromServer(string userId)
	{
		this.userId = userId;
		StartCoroutine(LoadSave());
	}

	public void SavePlayerData(string json)
	{
		if (!isPreloaderInit)
			return;
		WWWForm form = new WWWForm();
		form.AddField("data", json);
		StartCoroutine(Send(Url("save", userId), form));
	}

	static IEnumerator Send(string url, WWWForm form)
	{
		WWW www = new WWW(url, form);
		yield return www;
		Debug.Log("ParseMenager.Send " + url + " " + www.error);
	}

	IEnumerator LoadSave()
	{
		WWW www = new WWW(Url("save", userId));
		yield return www;

		string json;
		GameSave.DataRoot server = ReadSave(www, out json);
		// The same save date: the server holds this save already.
		if (server != null && server.saveDate != GameSave.inst.root.saveDate && UICheckVersionPanel.inst)
		{
			yield return StartCoroutine(UICheckVersionPanel.inst.Show(server));
			if (!UICheckVersionPanel.inst.isLocal)
				GameSave.inst.Load(json);
			// Both copies become the chosen one.
			GameSave.inst.DirtSave();
		}
		isPreloaderInit = true;
	}

	/// <summary>
	/// The save the server answered, or null on an error, without a save or with bad JSON.
	/// </summary>
	static GameSave.DataRoot ReadSave(WWW www, out string json)
	{
		if (www.error != null || !Form(www.text).TryGetValue("data", out json))
		{
			json = null;
			return null;
		}
		try
		{
			return JsonUtility.FromJson<GameSave.DataRoot>(json);
		}
		catch (Exception e)
		{
			Debug.LogWarning("ParseMenager - bad save: " + e.Message);
			return null;
		}
	}

	static Dictionary<string, string> Form(string text)
	{
		var fields = new Dictionary<string, string>();
		foreach (string pair in text.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0)
				fields[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return fields;
	}

	/// <summary>
	/// Fills the friend's level and beauty level from the friend's server save.
	/// </summary>
	public IEnumerator _LoadFriendPlayerObject(SocialManager.FriendInfo fi)
	{
		WWW www = new WWW(Url("save", fi.id));
		yield return www;

		string json;
		GameSave.DataRoot save = ReadSave(www, out json);
		if (save == null)
			yield break;
		fi.level = (int)GameSave.GetSaveData(save.data, "currentLevel");
		fi.beautyLevel = BeautyController.inst.GetBeautyLevel((int)GameSave.GetSaveData(save.data, "beauty_points"));
	}

	/// <summary>
	/// Marks a received life as taken; onDone runs when the server has it.
	/// </summary>
	public IEnumerator SetReceived(string giftId, Action onDone)
	{
		WWWForm form = new WWWForm();
		form.AddField("gift", giftId);
		WWW www = new WWW(Url("gift", userId), form);
		yield return www;
		if (www.error == null)
			onDone();
	}

	/// <summary>
	/// Fills SocialManager.VkLives (gift id = friend id) with the lives sent to the user.
	/// </summary>
	public IEnumerator GetVKlive(Action onDone)
	{
		WWW www = new WWW(Url("lives", userId));
		yield return www;
		SocialManager.inst.VkLives = www.error == null ? Form(www.text) : new Dictionary<string, string>();
		onDone();
	}
}
