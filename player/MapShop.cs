using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map's lives, shops, room editor and daily bonus panels.
/// </summary>
public static partial class Scenes
{
	static void MapShop(GameObject canvas, UIMap map)
	{
		map.noMoneyPanel = Add<UIBasePanel>("NoMoneyPanel", canvas, false);
		map.moreLifesPanel = Add<UIGetMoreLivesPanel>("MoreLivesPanel", canvas, false);
		map.moreLifesExtendPanel = Add<UIGetMoreLivesExtendPanel>("MoreLivesExtendPanel", canvas, false);
		map.indicatorsPanel = Add<UIIndicatorsPanel>("IndicatorsPanel", canvas);
		map.indicatorsPanel.isModal = false;
		var sprites = Object.FindObjectOfType<SpriteCollection>() ?? Add<SpriteCollection>("SpriteCollection", null);
		sprites.sprites = sprites.sprites.Concat(Object.FindObjectOfType<ShopDataBase>()._items.Select(i => Resources.Load<Sprite>(i.iconName))).ToArray();
		Shop(canvas);
		Beauty(canvas);
		var money = Add<UIMoneyPanel>("MoneyPanel", canvas, false);
		money.contant = Obj("Content", money.gameObject).transform;
		Add<UIMoneyItem>("Item", money.contant.gameObject);
		CrystalShop(canvas);
		RoomEditPanel(canvas, map);
		DailyBonus(map.dailyBonusPanel);
	}

	/// <summary>
	/// The shop: a list of decor and one of animals (each row made from the item prefab), the
	/// buy panel, the tabs.
	/// </summary>
	static void Shop(GameObject canvas)
	{
		var shop = Add<UIMapShop>("ShopPanel", canvas, false);
		shop.taps = Add<UIBasePanel>("Taps", shop.gameObject);
		shop.taps.isModal = false;
		shop.editorTaps = Add<UIBasePanel>("EditorTaps", shop.gameObject, false);
		shop.editorTaps.isModal = false;
		shop.buyPanel = Add<UIBuyPanel>("BuyPanel", shop.gameObject, false);
		shop.buyPanel.isModal = false;
		Add<UIShopBuyBtn>(Click("Buy", shop.buyPanel.gameObject, shop.OnBuyClick).gameObject);
		// The pet's name field sits in a box of its own, shown for animals only.
		shop.buyPanel.textNameAnimal = Add<InputField>("Name", Obj("AnimalName", shop.buyPanel.gameObject));
		var item = Prefab("ShopItem", go => {
			go.AddComponent<RectTransform>();
			var i = go.AddComponent<UIShopItem>();
			i.icon = Obj("Icon", go).AddComponent<Image>();
			// Unlocked: the cost and the button; below its level: the unlock label.
			i.activeState = Obj("Active", go);
			i.costText = Obj("Cost", i.activeState).AddComponent<Text>();
			Click("Button", i.activeState, i.OnClick);
			i.deactiveState = Obj("Locked", go);
			i.levelText = Obj("Level", i.deactiveState).AddComponent<Text>();
			i.notification = Obj("New", go);
		}).GetComponent<UIShopItem>();
		foreach (var type in new[] { ShopDataBase.ShopItemType.Decor, ShopDataBase.ShopItemType.Animal })
		{
			var scroll = Add<UIShopScroll>(type.ToString(), shop.taps.gameObject);
			scroll.itemType = type;
			scroll.Prefab = item;
			scroll.content = Add<RectTransform>("Content", scroll.gameObject);
			Add<ScrollRect>("Scroll", scroll.gameObject);
		}
	}

	/// <summary>
	/// The gem shop's item template (Map and Game): the panel makes a copy a gem pack.
	/// </summary>
	static void CrystalShop(GameObject canvas)
	{
		var crystal = canvas.GetComponentInChildren<UICrystalPanel>(true);
		crystal.contant = Obj("Content", crystal.gameObject).transform;
		Add<UICrystalItem>("Item", crystal.contant.gameObject);
	}

	/// <summary>
	/// The town's beauty bar: points and level.
	/// </summary>
	static void Beauty(GameObject canvas)
	{
		var beauty = Add<UIBeautyPanel>("BeautyPanel", canvas);
		beauty.slider = Add<Slider>("Slider", beauty.gameObject);
		beauty.levelText = Label("Level", beauty.gameObject);
		beauty.fxText = Label("Plus", beauty.gameObject);
		Add<Animator>(beauty.gameObject);
	}

	/// <summary>
	/// The room editor's panel: a button a variant (made from the item template), the price.
	/// </summary>
	static void RoomEditPanel(GameObject canvas, UIMap map)
	{
		var panel = Add<UIRoomEditPanel>("RoomEditPanel", canvas, false);
		panel.context = Obj("Variants", panel.gameObject).transform;
		panel.item = Prefab("RoomEditItem", go => {
			go.AddComponent<UIRoomEditPanelItem>().image = go.AddComponent<Image>();
		}).GetComponent<UIRoomEditPanelItem>();
		map.roomEditorPanel = panel;
		foreach (var name in new[] { "UIEatPanel", "UITrainingPanel" })
		{
			var room = canvas.transform.Find(name);
			if (room && !room.GetComponent<RoomEditor>())
				Room(room.gameObject);
		}
	}

	/// <summary>
	/// A room's RoomEditor (its items from Inspector/RoomEditor.&lt;room&gt;.json): each piece with
	/// its variants' pictures, each named on the screen by a label (the piece and the variant).
	/// </summary>
	static void Room(GameObject room)
	{
		var editor = Add<RoomEditor>(room);
		editor.editorButton = Obj("EditorButton", room);
		foreach (var item in editor.items)
		{
			var go = Obj(item.itemName, room);
			item.unlockLevelText = Label("UnlockLevel", go);
			item.editButtons = Obj("EditButtons", go);
			for (int k = 0; k < item.items.Length; k++)
			{
				var image = Add<Image>(item.itemName + k, go);
				image.sprite = Resources.Load<Sprite>(item.itemName + k);
				Label("Picture", image.gameObject).text = item.itemName + " " + k;
				item.items[k].image = image;
			}
		}
	}

	/// <summary>
	/// The daily bonus: a week of days, each with its claim button.
	/// </summary>
	static void DailyBonus(UIDailyBonusPanel panel)
	{
		for (int i = 0; i < 7; i++)
		{
			var day = Add<UIDailyBonusItem>("Day" + (i + 1), panel.gameObject);
			day.btn = Obj("Claim", day.gameObject);
			day.btn.AddComponent<Button>();
			panel.items.Add(day);
		}
	}
}
