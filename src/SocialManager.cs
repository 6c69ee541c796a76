/*
 * Connects the game to social login, friend lists, life gifts, invites, sharing, crystal purchases
 * and local notifications. Init starts the Facebook SDK. Its completion, and every login result,
 * flows into OnInitComplete, which asks for the friend list and the user id. The user id callback
 * sets the isInit and isLoggin flags that the rest of the game reads. Friend data is first kept as
 * raw graph entries in Friends and is then turned into FriendInfo records in dicFriend by
 * coroutines that also download photos. Other scripts reach all of this through the static inst,
 * which Awake sets.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using System.Security;
using Facebook.Unity;
using UnityEngine.Purchasing;
using System.Security.Cryptography;
using SimpleAndroidNotifications;
using System.Collections;
using System.Collections.Generic;

public class SocialManager : MonoBehaviour
{		
	/// <summary>
	/// The first instance to run Awake claims this reference. Later instances leave it unchanged.
	/// </summary>
	public static SocialManager inst;
	
	/// <summary>
	/// isLoggin is true only when a user id is known. isInit turns true once a login attempt has
	/// finished, whatever the outcome.
	/// </summary>
	public bool isLoggin;
	public bool isInit;
	
	/// <summary>
	/// This holds raw graph entries and is null until the first friends response arrives.
	/// GetFriends only sends a request while it is null.
	/// </summary>
	public List<object> Friends;
	/// <summary>
	/// This holds the raw app request entries from the most recent GetGift response.
	/// </summary>
	public List<object> Lives;
	
	public JsonData FriendsVK;
	/// <summary>
	/// Friend records are keyed by id. Ids from GetFriendsVK carry a "vk" prefix.
	/// </summary>
	public Dictionary<string, FriendInfo> dicFriend = new Dictionary<string, FriendInfo>();
	/// <summary>
	/// ShowPanel only opens the lives panel when this has entries.
	/// </summary>
	public Dictionary<string, string> VkLives = new Dictionary<string, string>();
	
	public string jsonString = string.Empty;
	
	/// <summary>
	/// Init always sets this to mobile. The vk and fb branches in other methods depend on the value
	/// held when they run.
	/// </summary>
	public SocialType social = SocialType.mobile;
	public SocialType testSocial = SocialType.mobile;
	public FriendInfo selectFriend;
	public string userId = string.Empty;	               
	
	public string serverUrl = string.Empty;

	/// <summary>
	/// Message pool for GetRandomMessage, together with hungry.
	/// </summary>
	private string[] miss = new string[]
	{
		"Your new friends are waiting for you! Let’s play together!",
		"Where have you been? We want to play with you!",
		"Long time no play! Join us!",
		"Come play with us! Don\'t miss out on the fun!"
	};
	
	private string[] hungry = new string[]
	{
		"Your pets need to eat! Please don’t leave them hungry.They need your love.",
		"It's time to feed your pets! Please don't forget about them.",
		"We're so hungry. Did we skip lunch?",
		"Your pets are getting hungry.Maybe you should feed them?",
	};

	string lifeText = "Now your life set is full again! Time to have some Sweet fun!";
	
	string hungryText = string.Empty;
	string longAbsenceText = string.Empty;
	
	public void OnApplicationFocus(bool status)
	{
		// When the game gains focus, all pending local notifications are cleared and the icon
		// badge count is reset.
		if (status)
		{	
			LocalNotificationDecorator.instance.cancelNotifications ();
			LocalNotificationDecorator.instance.resetAppIconBudgeNumber ();
		}
	}
	
	public void OnApplicationPause(bool paused)
	{	
		// Pausing schedules notifications. Resuming clears them and the badge, as gaining focus
		// does.
		if(paused)
		{
			SetupNotifications();
		}
		else
		{		
			LocalNotificationDecorator.instance.cancelNotifications ();
            LocalNotificationDecorator.instance.resetAppIconBudgeNumber ();
		}
	}
	
	void SetupNotifications ()
	{
	}
	
	void SetupNotificationsIOS()
	{
		hungryText = Localization.GetText("NotificationHangry");
        longAbsenceText = Localization.GetText("NotificationLong");		
		// A "lives full" reminder is only scheduled while lives are below the maximum. It fires
		// after CalcFullLifeTime minutes from now.
		if (GameSave.inst.numLife < GameSave.inst.maxNumLife)
		{			
			DateTime date = DateTime.Now;
			date = date.AddMinutes (GameSave.inst.CalcFullLifeTime ());
			LocalNotificationDecorator.instance.scheduleNotification (Localization.GetText("NotificationLives"), date, 1);			
		}
		
		// The hungry reminder fires one day later and the long absence reminder three days later,
		// both scheduled from the current time.
		DateTime tomorrow = DateTime.Now;
		tomorrow = tomorrow.AddDays (1);
		LocalNotificationDecorator.instance.scheduleNotification (hungryText, tomorrow, 1);
		
		DateTime inThreeDays = DateTime.Now;
		inThreeDays = inThreeDays.AddDays (3);
		LocalNotificationDecorator.instance.scheduleNotification (longAbsenceText, inThreeDays, 1);		
	}

	void SetupNotificationsAndroid()
	{
		// If lives are not full, one notification fires when they will be full again. A random
		// message always fires after one day.
		if (GameSave.inst.numLife < GameSave.inst.maxNumLife)
		{
			NotificationManager.SendWithAppIcon(TimeSpan.FromMinutes(GameSave.inst.CalcFullLifeTime ()), "Hamster", lifeText, new UnityEngine.Color(0, 0.6f, 1), "notification_icon_heart");
		}
	
		NotificationManager.SendWithAppIcon(TimeSpan.FromDays(1), "Hamster", GetRandomMessage (), new UnityEngine.Color(0, 0.6f, 1), "notification_icon_heart");
	}
	
	/// <summary>
	/// A hungry message is chosen first, then replaced by a miss message in about half of the
	/// calls. The integer Range excludes its upper bound, so both indexes stay inside their arrays.
	/// </summary>
	string GetRandomMessage ()
	{
		string text = hungry [UnityEngine.Random.Range (0, hungry.Length)];
		if (UnityEngine.Random.value > 0.5f)
			text = miss[UnityEngine.Random.Range(0, miss.Length)];
		return text;
	}

	void Awake()
	{
		if (inst != null)
			return;
		
		inst = this;
	}

	/// <summary>
	/// Store and notification setup run first. FB.Init returns before the SDK is ready, and
	/// OnInitComplete continues the login flow later.
	/// </summary>
	public void Init()
	{		
		StoreKitDecorator.instance.initialize ();
		LocalNotificationDecorator.instance.cancelNotifications ();
		LocalNotificationDecorator.instance.resetAppIconBudgeNumber ();
        LocalNotificationDecorator.instance.registerNotifications ();   
		
		social = SocialType.mobile;
		
		
		Debug.Log("FBInit");
        FB.Init(this.OnInitComplete, this.OnHideUnity, null);
		
		Debug.Log("AnaliticsLogin: " + social);
		Analitics.SendEvent("Login_" + social, null);
		
		switch(social)
		{
			case SocialType.fb:
				Analitics.SendEvent("LoginWebSocial", new Dictionary<string, object> { {"WebFacebook", 1} });
			break;
			
			case SocialType.vk:
				Analitics.SendEvent("LoginWebSocial", new Dictionary<string, object> { {"WebVK", 1} } );
			break;
		}
	}
	
	void OnFacebookInitComplite()
	{
        FB.ActivateApp();
        Debug.Log("Login Complite");
        Login();        
	}
	
    /// <summary>
    /// The string is split on '_' and only the first part is read. For example, "42,srv_x" gives
    /// userId "42" and serverUrl "srv". A first part with no comma throws IndexOutOfRangeException.
    /// </summary>
    public void SAPIInit(string initString)
    {
		string[] init = initString.Split('_');
		foreach(string str in init)
			Debug.Log("split " + str);
		
		userId = init[0].Split(',')[0];
		serverUrl = init[0].Split(',')[1];

		isInit = true;
		isLoggin = true;
    }

	/// <summary>
	/// The input must be JSON with a "response" array whose entries have first_name, last_name, an
	/// integer id and photo_200. The casts throw if those types differ.
	/// </summary>
	public void GetFriendsVK(string friendData)
	{				 
		Debug.Log ("Friend data" + friendData);
		var json = JsonMapper.ToObject (friendData);
		Debug.Log ("Friend json " + json["response"].ToJson ());
		Debug.Log ("Friend isArray " + json["response"].IsArray);
		Debug.Log ("Friend count " + json["response"].Count);
		FriendsVK = json["response"];
		
		
		for (int i = 0; i < FriendsVK.Count; i++)
		{
			JsonData item = FriendsVK[i];	
			FriendInfo fi = new FriendInfo ();
			fi.name = (string)item["first_name"] + " " + (string)item["last_name"];
			// For example, id 15 becomes "vk15".
			fi.id = "vk" + ((int)item["id"]).ToString ();
			fi.photoURL = (string)item["photo_200"];		
			// Each record goes into dicFriend before its photo arrives, so photo stays null until
			// LoadPhoto finishes. Add throws if the same id is already in the dictionary.
			StartCoroutine (LoadPhoto (fi));
			dicFriend.Add (fi.id, fi);
		}
		
		// This reports the whole dictionary count, including friends added earlier.
		GameStatistic.SendVar(StatID.InviteFriend, dicFriend.Count);
	}
		
	/// <summary>
	/// This runs after FB.Init and again after every login result. When logged in, isInit is set
	/// later by OnGetUserId rather than here.
	/// </summary>
	void OnInitComplete()
	{
        Debug.Log("FBInit Complite" + FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
			GetFriends ();
			GetUserId ();
        }
		else
		{
			isInit = true;
			isLoggin = false;
		}
	}
	
	void OnHideUnity(bool isGameShown)
	{
        Debug.Log("FBInit OnHideUnity" + isGameShown);
	}
			
	public void Login()
	{
		List<string> permissions = new List<string> ();
		permissions.Add ("public_profile");
		permissions.Add ("email");
		permissions.Add ("user_friends");
		// The login dialog runs asynchronously and HandleResult receives its outcome. The
		// analytics event is sent straight away, whatever the outcome.
		FB.LogInWithReadPermissions (permissions, this.HandleResult);
		
		Analitics.SendEvent("FBConnect", null);
	}

	/// <summary>
	/// A null result returns before anything changes. Every other result, whether error, cancel or
	/// success, only gets logged here. The method then closes the connect panels and calls
	/// OnInitComplete, which checks FB.IsLoggedIn again to set the flags.
	/// </summary>
	protected void HandleResult(IResult result)
	{
        Debug.Log("Facebook HandleResult");
		if (result == null)
		{
			return;
		}
		
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log (result.Error);
		}
		else if (result.Cancelled)
		{
			Debug.Log(result.RawResult);
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.Log(result.RawResult);
		}
        Debug.Log("Facebook HandleResult Complite");
        if (UIMap.current != null)
		    UIMap.current.facebookPanel.Hide ();
        
        
		// The start-level connect panel is only hidden when the login actually succeeded.
		if (FB.IsLoggedIn && GameUI.current != null)
		{
			GameUI.current.StartLevelPanel.HideConnectPanel();		
		}
        OnInitComplete();
	}
	
    public void GetUserId()
    {
        string query = "/me?fields=id";
        FB.API(query, HttpMethod.GET, this.OnGetUserId);  
    }

    /// <summary>
    /// isInit is set first so that it becomes true even when the lookup fails.
    /// </summary>
    private void OnGetUserId(IGraphResult result)
    {
        isInit = true;
        object user_id;
        if (result != null &&
            result.ResultDictionary != null &&
            result.ResultDictionary.TryGetValue("id", out user_id))
        {                        
            this.userId = (string)user_id;						
            isLoggin = true;                                         
         
            
			Debug.Log ("OnGetUserId: " + userId);
            // The save is only fetched from the server on mobile, and only once the preloader is
            // ready.
            if(social == SocialType.mobile && ParseMenager.inst.isPreloaderInit)
                ParseMenager.inst.GetSaveFromServer (this.userId);
        }
        else
        {
            isLoggin = false;
        }
    }	
	
	public void GetFriends()
	{	
		if (Friends == null)
		{
			// Only the first page of the response is read, so at most 100 friends are cached.
			string query = "/me/friends?fields=id,first_name,last_name,picture.width(128).height(128)&limit=100";
			FB.API(query, HttpMethod.GET, this.OnGetFriendsCallback);
		}
	}
	
	/// <summary>
	/// Linear search through the raw entries. It logs an error and returns null when no entry has
	/// this id.
	/// </summary>
	public Dictionary<string, object> GetFriend(string id)
	{		
		foreach(Dictionary<string, object> item in SocialManager.inst.Friends)
		{						
			string itemId = (string)item ["id"];
			
			if (itemId == id)			
			{				
				return item;
			}
		}		
		
		Debug.LogError ("SocialManager.GetFriend - friend not found id:" + id);
		return null;
	}
	
	void OnGetFriendsCallback(IGraphResult result)
	{
        Debug.Log("GetFriendsCallback");
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
             return;
        }
		Debug.Log(result.RawResult);
		
		object data;
		// When the response has no "data" entry, Friends stays as it was.
		if (result.ResultDictionary.TryGetValue("data", out data))
		{		
			List<object> newFriends = (List<object>)data;			
			CacheFriends(newFriends);			
		}
	}
	
	void CacheFriends(List<object> newFriends)
	{
		Friends = newFriends;
		StartCoroutine (LoadData());
		GameStatistic.SendVar(StatID.InviteFriend, newFriends.Count);
	}

	/// <summary>
	/// The coroutine first waits one frame. It then pauses 0.2 s after starting each photo download
	/// and 0.2 s after each player object load, so 10 friends take about 4 seconds. A duplicate id
	/// makes dicFriend.Add throw, which ends the coroutine.
	/// </summary>
	IEnumerator LoadData ()
	{			
		yield return null;

		foreach (Dictionary<string, object> item in Friends)				
		{			
			// Each entry must hold picture.data.url, as requested by the query in GetFriends.
			Dictionary<string, object> picture = (Dictionary<string, object>)item["picture"];
			Dictionary<string, object> data = (Dictionary<string, object>)picture["data"];
			
			FriendInfo fi = new FriendInfo();
			fi.name = (string)item ["first_name"] + " " + (string)item ["last_name"];
			fi.id = (string)item ["id"];
			fi.photoURL = (string)data["url"];

			StartCoroutine(LoadPhoto (fi));
			yield return new WaitForSeconds (0.2f);
			StartCoroutine (ParseMenager.inst._LoadFriendPlayerObject(fi));
			dicFriend.Add (fi.id, fi);
			yield return new WaitForSeconds (0.2f);
			
		}
	}
	
	/// <summary>
	/// friendId can be a comma-separated list of ids, which becomes the recipient array. An empty
	/// string sends null recipients. The fb and mobile branches make the same request.
	/// </summary>
	public void SendGift(string friendId)
	{			
		Debug.Log ("SendLive");
		if(social == SocialType.vk)
		{
			Application.ExternalCall("SendLive", friendId);
		}
		
		if(social == SocialType.fb)
		{
			Debug.Log ("SendGift " + friendId.Split(',')[0]);
			FB.AppRequest("Live sending massage", string.IsNullOrEmpty(friendId) ? null : friendId.Split(','), null, null, 1, "LiveSend", "Live sending", HandleResultGift);
		}
		
		if(social == SocialType.mobile)
		{
			Debug.Log ("SendGift " + friendId.Split(',')[0]);
			FB.AppRequest("Live sending massage", string.IsNullOrEmpty(friendId) ? null : friendId.Split(','), null, null, 1, "LiveSend", "Live sending", HandleResultGift);
		}

			
	}
	
	/// <summary>
	/// Only a result that has raw data, no error and no cancel counts as a sent gift.
	/// </summary>
	protected void HandleResultGift(IResult result)
	{
		if (result == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log (result.Error);
		}
		else if (result.Cancelled)
		{
			Debug.Log(result.RawResult);
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.Log(result.RawResult);
			SucsessSendGift("ok");
		}
	}
			
	public void LogOUT()
	{		
		FB.LogOut ();
		isInit = false;
		isLoggin = false;
		UIMap.current.settingsPanel.Hide();
		
	}
	
	/// <summary>
	/// The next allowed send time is stored 24 hours ahead, keyed by "Time1" plus the friend
	/// currently chosen in the friends panel. The time is written with the current culture's
	/// DateTime format. The argument is not read.
	/// </summary>
	public void SucsessSendGift(string ok)
	{	
		System.DateTime date = System.DateTime.Now;
		DateTime nextSendTime = date.AddHours(24);
		GameSave.inst.SetDataStr("Time1" + UIMap.current.uIFacebookFriendsPanel.currentFriendSendLive, nextSendTime.ToString());			 			
	}
	
	//GetLives
	public void GetGift()
	{		
		string query = "/me/apprequests";
		FB.API(query, HttpMethod.GET, this.OnAppRequest);
	}
	
	private void OnAppRequest(IGraphResult result)
	{			
		Debug.Log("OnAppRequest");
		if (result.Error != null)
		{
			Debug.LogError(result.Error);
			return;
		}
		Debug.Log(result.RawResult);
		
		object data;
		if (result.ResultDictionary.TryGetValue("data", out data))
		{			
			List<object> requests = (List<object>)data;			
			Lives = requests;			
			
			if (UIMap.current == null)
				return;
		}
	}
	
	//RemoveLive
	public void RemoveGift(string giftId)
	{			
		if(social == SocialType.vk)
		{
			ParseMenager.inst.StartCoroutine(ParseMenager.inst.SetReceived(giftId,AdLive));
		}
		else
		{	
			FB.API(giftId, HttpMethod.DELETE, this.OnRemoveGift);
		}
	}	
				
	private void OnRemoveGift(IGraphResult result)
	{			
		Debug.Log("OnRemoveGift");
		if (result.Error != null)
		{
			Debug.LogError(result.Error);
			return;
		}
		Debug.Log(result.RawResult);
		// After a successful delete, one life is added and Lives is fetched again.
		AdLive();
		GetGift ();
		
	}
	
	/// <summary>
	/// The method adds one life and hides the lives panel. It then reloads the vk lives, and
	/// ShowPanel reopens the panel only if some remain.
	/// </summary>
	void AdLive ()
	{
		Debug.Log ("Add Live");
		GameSave.inst.AddLife(1);
		UIMap.current.livePanel.Hide();
		StartCoroutine(ParseMenager.inst.GetVKlive(ShowPanel));
	}
	
	void ShowPanel ()
	{
		if(VkLives.Count > 0) {
			UIMap.current.livePanel.Show();
		}
	}
	
	/// <summary>
	/// Web builds call a page script through ExternalCall. Mobile builds open the SDK's app invite
	/// dialog.
	/// </summary>
	public void IviteFriend()
	{
		Debug.Log ("IviteFriend");
		if(social == SocialType.vk)
		{
			Application.ExternalCall("InviteFriend");			
		}
		
		if(social == SocialType.fb)
		{			
			Application.ExternalCall("InviteFriend");
		}
		
		if(social == SocialType.mobile)
		{			
			FB.Mobile.AppInvite (new Uri ("https://apps.facebook.com/hamster_live"), new Uri ("https://game-assets.example/nornemex/abs/images/share.jpg"), this.AppInviteCallback);
		}
	}
	
	void AppInviteCallback (IAppInviteResult result)
    {
        Debug.Log("AppInviteCallback Result" + result.ToString());
    }
	
	/// <summary>
	/// The store reports the outcome asynchronously through onPurchaseComplete.
	/// </summary>
	public void BuyCristallByID(int id)
	{
		Debug.Log("BuyCristallByID(): id=" + id);
		
		StoreKitDecorator.instance.purchase(id, onPurchaseComplete);
	}
	
	/// <summary>
	/// On success, the amount is added to premium currency and the first crystal pack with that
	/// same count is reported. For example, with packs of 10, 50 and 100, an amount of 50 reports
	/// the 50 pack. An amount that matches no pack adds the crystals but sends no event.
	/// </summary>
	void onPurchaseComplete(bool success, int amount)
	{
		Debug.Log (string.Concat(new object[]
			{
				"onPurchaseComplete(): success=",
				success,
				", amount=",
				amount
			}));
		if (success)
		{
			GameSave.inst.numPrem += amount; 
			foreach (UICrystalPanel.CrystalData current in GameData.inst.listCrystalData)
			{
				if (current.count == amount)
				{
					Analitics.SendEvent("BuyCrystal", new Dictionary<string, object>
					                    {
						{
							"crystals",
							current.count
						},
						{
							"paymentId",
							current.id
						}
					});
					break;
				}
			}
		}
		else
		{
			Debug.Log("Purchase fails.");
		}
	}
	
	/// <summary>
	/// vk passes the payment id and fb passes the crystal count to the page script. Other social
	/// types do nothing here.
	/// </summary>
	public void BuyCristall(string paymentId, int count)
	{
		Debug.Log("BuyCristall: " + paymentId);		
		
		if(social == SocialType.vk)
		{
			Application.ExternalCall("BuyCoins", paymentId);						
		}
		
		if(social == SocialType.fb)
		{				
			Application.ExternalCall("BuyCoins", count);
		}
		
	}
	
	/// <summary>
	/// When not logged in, this starts a login instead, and the message is not shared afterwards.
	/// </summary>
	public void PostToFeed(string message)
	{
		if (FB.IsLoggedIn)
		{
			FB.ShareLink (new Uri("https://apps.facebook.com/hamster_live/"), "Hamster", message, new Uri ("https://game-assets.example/nornemex/abs/images/share.jpg"), null);
		}
		else
		{
			Login();
		}
	}
	
	/// <summary>
	/// On vk, the pack is found by its paymentId. On fb, paymentId holds the crystal count itself,
	/// so "100" adds 100 crystals and reports the pack whose count is 100. A non-numeric value on
	/// fb makes int.Parse throw FormatException.
	/// </summary>
	public void OnPayment(string paymentId)
	{		
		Debug.Log("OnPayment paymentId: " + paymentId);
		
		if(social == SocialType.vk)
		{
			foreach(UICrystalPanel.CrystalData item in GameData.inst.listCrystalData)
			{
				if(item.paymentId == paymentId)
				{
					Debug.Log("OnPayment count: " + item.count);
					GameSave.inst.numPrem += item.count;
					
					Analitics.SendEvent ("BuyCrystal",
                        new Dictionary<string, object>
						{
							{"crystals", item.count},
							{"paymentId", item.id}
						});
					break;
				}
			}
		}
		else
		if(social == SocialType.fb)
		{					
			int gem = int.Parse(paymentId);		
			
			GameSave.inst.numPrem += gem;
			
			foreach(UICrystalPanel.CrystalData item in GameData.inst.listCrystalData)
			{
				if(item.count == gem)
				{
					// The transaction is reported with the pack's dollar price before the
					// BuyCrystal event is sent.
					Analitics.Transaction ("pack" + item.id,
                        item.priceDollar,
                        "USD");
					
					Analitics.SendEvent ("BuyCrystal",
                        new Dictionary<string, object>
						{
							{"crystals", item.count},
							{"paymentId", item.id}
						});					
					break;
				}
			}
		}
	}
		
	/// <summary>
	/// On a download error the photo stays null. Otherwise the whole texture becomes a sprite with
	/// its pivot at the center.
	/// </summary>
	IEnumerator LoadPhoto(FriendInfo fi)
	{			
		WWW www = new WWW (fi.photoURL);		
		yield return www;		
		if (www.error != null) yield break;
		fi.photo = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f);				
	}
		
	public enum SocialType
	{
		none,
		vk,
		ok,
		fb,
		mobile
	}
	
	/// <summary>
	/// Friend record built from a social network entry. photo is filled in later by LoadPhoto.
	/// </summary>
	public class FriendInfo
	{
		public string name;
		public string photoURL;
		public string id;
		public int level;
		public int beautyLevel;
		
		public Sprite photo;
	}
}
