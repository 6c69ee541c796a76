using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level editor's overlay in a level, the friends panels and the map's gift, gold, buildings
/// and clouds.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The editor's overlay in a level: the level number, the speed slider, the bot toggle with
	/// the bot's results, and the way back to the editor (EditCurLevel).
	/// </summary>
	static void EditGame(GameObject canvas)
	{
		var edit = Add<UIEditGame>("EditGame", canvas);
		edit.numLevelText = Label("NumLevel", edit.gameObject);
		edit.timeSlider = Add<Slider>("Speed", edit.gameObject);
		edit.timeSlider.onValueChanged.AddListener(value => edit.SliderValueChanged());
		edit.botToggle = Add<Toggle>("Bot", edit.gameObject);
		edit.botToggle.onValueChanged.AddListener(edit.ToggleBot);
		edit.botText = Label("BotStats", edit.gameObject);
	}

	/// <summary>
	/// The map's part: the friends panels and the world objects.
	/// </summary>
	static void MapEditor(GameObject canvas, UIMap map)
	{
		MapFriends(canvas, map);
		MapExtras(canvas);
	}

	/// <summary>
	/// The sign-in panel, the friends list (a row a friend: name, photo, level, the send-a-life
	/// button and its timer), the received lives (a row a life) and the lives-full panel.
	/// </summary>
	static void MapFriends(GameObject canvas, UIMap map)
	{
		map.facebookPanel = Add<UIFacebookPanel>("FacebookPanel", canvas, false);
		var friends = Add<UIFacebookFriendsPanel>("FriendsPanel", canvas, false);
		friends.content = Add<RectTransform>("Content", friends.gameObject);
		friends.friendPref = Prefab("FriendItem", go => {
			var item = go.AddComponent<UIFriendsItem>();
			item.username = Obj("Name", go).AddComponent<Text>();
			item.icon = Obj("Icon", go).AddComponent<Image>();
			item.level = Obj("Level", go).AddComponent<Text>();
			item.live = Obj("SendLife", go);
			item.timer = Obj("Timer", go).AddComponent<Text>();
			go.AddComponent<RectTransform>();
		}).GetComponent<RectTransform>();
		map.uIFacebookFriendsPanel = friends;
		var lives = Add<UIFacebookFriendsLives>("FriendsLivesPanel", canvas, false);
		lives.content = Add<RectTransform>("Content", lives.gameObject);
		lives.friendPref = Prefab("FriendLife", go => {
			var life = go.AddComponent<UIFriendsLive>();
			life.username = Obj("Name", go).AddComponent<Text>();
			life.icon = Obj("Icon", go).AddComponent<Image>();
			go.AddComponent<RectTransform>();
		}).GetComponent<RectTransform>();
		map.livePanel = lives;
		map.fullLifePanel = Add<UIBasePanel>("FullLifePanel", canvas, false);
	}

	/// <summary>
	/// The map's world objects: a gift (under a place that goes when it has opened) showing on
	/// its "show" clip and opening on its "hide" clip to the surprise it hid, two heaps of
	/// gold (its collect reads a child), two buildings that play their animation in turn, and the
	/// clouds over scene loads with their hint.
	/// </summary>
	static void MapExtras(GameObject canvas)
	{
		var gift = Obj("Gift", Obj("GiftPlace"));
		gift.AddComponent<Collider2D>();
		var clips = gift.AddComponent<Animator>();
		clips.AddClip("show", 1f, "OnShowComplete");
		clips.AddClip("hide", 1.5f, "OnHideComplete");
		clips.Play("show");
		var surprise = Obj("GiftSurprise");
		Obj("Sprite", surprise).AddComponent<SpriteRenderer>();
		surprise.AddComponent<Collider2D>();
		Add<MapGift>(gift).target = surprise;

		for (int i = 1; i <= 2; i++)
		{
			var gold = Obj("Gold" + i);
			gold.AddComponent<Collider2D>();
			Obj("CoinPoint", gold);
			Add<MapGold>(gold);
		}

		Add<BuidAnimationManager>("Buildings", null);
		for (int i = 1; i <= 2; i++)
			Add<LoadAssets>("House" + i, null).gameObject.AddComponent<Animator>().AddClip("Anim", 1f);

		var clouds = Add<CloudsMenager>("Clouds", canvas);
		clouds.animator = Add<Animator>("Cloud", clouds.gameObject);
		clouds.animator.AddClip("Open", 0.8f);
		clouds.animator.AddClip("Close", 0.5f);
		clouds.hint = Add<UICloudsHint>(Label("Hint", clouds.gameObject).gameObject);
	}
}
