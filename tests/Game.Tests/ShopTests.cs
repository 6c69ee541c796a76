/*
 * Plays the map's economy through direct calls on panels and items found among StandIn.AllObjects,
 * then checks money, gems, lives and beauty in GameSave and BeautyController. Show opens a panel
 * and settles the commands before its items are used. Start restarts from the save, so a test can
 * check what was kept. Expected amounts are worked from GameData's start values and the prices of
 * the items used.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Lives, shops, the room editor and the daily bonus on the map, through the player's scene
/// builders.
/// </summary>
public class ShopTests : GameTest
{
	public ShopTests()
	{
		Start();
	}

	/// <summary>
	/// The n-th active component of a kind, in the order the screen lists them.
	/// </summary>
	static T Active<T>(int nth = 1) where T : Component
	{
		// Counts from 1 among objects active in the hierarchy that carry a T, so
		// Active<UIShopItem>(3) is the third visible shop item. ElementAt throws if there are
		// fewer.
		return StandIn.AllObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null).ElementAt(nth - 1);
	}

	/// <summary>
	/// A panel, shown or not.
	/// </summary>
	static T Panel<T>() where T : Component
	{
		// Unlike Active, this includes inactive objects, so hidden panels can be reached.
		return StandIn.AllObjects.Select(go => go.GetComponent<T>()).First(c => c != null);
	}

	static T Show<T>() where T : UIBasePanel
	{
		var panel = Panel<T>();
		panel.Show();
		// Settling lets the panel finish opening before the caller touches its items.
		Commands.Settle();
		return panel;
	}

	static void StartLevel()
	{
		UIMap.current.StartLevel(0);
		Commands.Settle();
		// Playing the level costs a life, leaving 4 of 5.
		Active<UIStartLevelPanel>().OnPlayClick();
		StandIn.Run(1f);
	}

	[Fact]
	public void Lives_LevelStartTakesOne_TimeGivesBack_GemsRefill_AdGivesOne()
	{
		StartLevel();
		Assert.Equal(4, GameSave.inst.numLife);

		GameSave.inst.RobLife();
		GameSave.inst.RobLife();
		// Two robbed lives leave 2. With the next-life time 25 minutes past, one frame brings the
		// count back to 4.
		GameSave.inst.timeNextLife = DateTime.Now.AddMinutes(-25);
		StandIn.Frame(Commands.Dt);
		Assert.Equal(4, GameSave.inst.numLife);

		LoadingMenager.inst.Load("Map");
		Commands.Settle();
		UIMap.current.OnGetMoreLifesClick();
		// The gem purchase fills the lives to 5 and costs priceLifeItem gems.
		Active<UIGetMoreLivesExtendPanel>().BuyLifeClick();
		Assert.Equal(5, GameSave.inst.numLife);
		Assert.Equal(GameData.inst.startPrem - GameData.inst.priceLifeItem, GameSave.inst.numPrem);

		for (int i = 0; i < 5; i++)
			GameSave.inst.RobLife();
		// With an ad ready that finishes, the no-lives panel offers it. Watching gives one life
		// and closes the panel.
		Advertisement.TestSetReady(true, ShowResult.Finished);
		UIMap.current.StartLevel(0);
		Commands.Settle();
		var noLives = Active<UINoMoreLivesPanel>();
		Assert.True(noLives.adsButton.activeSelf);
		noLives.ShowAds();
		Assert.Equal(1, GameSave.inst.numLife);
		Assert.False(noLives.visible);
	}

	[Fact]
	public void Lives_ComeBackWhileTheGameIsClosed()
	{
		for (int i = 0; i < 3; i++)
			GameSave.inst.RobLife();
		// Three lives gone and the next-life time 45 minutes past: after a restart, the time away
		// has returned all three.
		GameSave.inst.timeNextLife = DateTime.Now.AddMinutes(-45);
		GameSave.inst.Save();

		Start();

		Assert.Equal(5, GameSave.inst.numLife);
	}

	[Fact]
	public void Shops_DecorAndAnimalAddBeauty_CoinsForGems_GemPackOnlyWhenPaid()
	{
		var shop = Show<UIMapShop>();
		Active<UIShopItem>(1).OnClick();
		shop.OnBuyClick();
		Show<UIMapShop>();
		Active<UIShopItem>(3).OnClick();
		shop.OnBuyClick();

		// The first and third items cost 200 and 300 and add 20 and 30 beauty. The 50 points reach
		// beauty level 2.
		Assert.Equal(GameData.inst.startMoney - 200 - 300, GameSave.inst.numMoney);
		Assert.Equal(20 + 30, BeautyController.inst.beautyPoints);
		Assert.Equal(2, BeautyController.inst.beautyLevel);

		Show<UIMoneyPanel>();
		// The second money pack trades 10 gems for 1200 coins.
		Active<UIMoneyItem>(2).OnClick();
		Assert.Equal(GameData.inst.startMoney - 500 + 1200, GameSave.inst.numMoney);
		Assert.Equal(GameData.inst.startPrem - 10, GameSave.inst.numPrem);

		Show<UICrystalPanel>();
		// Without an allowed purchase, the gem pack adds nothing. Once a purchase is allowed, it
		// brings back the 10 gems.
		Active<UICrystalItem>(1).OnClick();
		Assert.Equal(GameData.inst.startPrem - 10, GameSave.inst.numPrem);
		UnityPurchasing.TestAllowNextPurchase();
		Active<UICrystalItem>(1).OnClick();
		Assert.Equal(GameData.inst.startPrem, GameSave.inst.numPrem);
	}

	[Fact]
	public void RoomEditor_ChosenVariantIsPaidShownAndKept()
	{
		var room = Show<UIEatPanel>().GetComponent<RoomEditor>();
		var bowl = room.items[0];
		// Applying variant 2 for the bowl pays the bowl's price, shows that variant and closes the
		// editor panel.
		room.StartEdit("Bowl");
		UIMap.current.roomEditorPanel.Select(2);
		UIMap.current.roomEditorPanel.Apply();
		StandIn.Frame(Commands.Dt);

		Assert.Equal(GameData.inst.startMoney - bowl.price, GameSave.inst.numMoney);
		Assert.True(bowl.items[2].image.gameObject.activeSelf);
		Assert.False(UIMap.current.roomEditorPanel.visible);

		// After a restart, variant 2 is still the one shown and variant 0 stays hidden.
		Start();
		bowl = Show<UIEatPanel>().GetComponent<RoomEditor>().items[0];
		Assert.True(bowl.items[2].image.gameObject.activeSelf);
		Assert.False(bowl.items[0].image.gameObject.activeSelf);
	}

	[Fact]
	public void RoomEditor_PieceWithoutEditButtons_ShownAndEdited()
	{
		var room = Panel<UIEatPanel>().GetComponent<RoomEditor>();
		// With the second piece's edit buttons cleared, StartEdit still opens the editor panel and
		// hides the first piece's buttons.
		room.items[1].editButtons = null;

		Run("tap UIEatPanel.Show");
		room.StartEdit("Bowl");

		Assert.True(UIMap.current.roomEditorPanel.visible);
		Assert.False(room.items[0].editButtons.activeSelf);
	}

	// A building's panel loaded by its PanelIniter: opening the building again keeps it.
	[Fact]
	public void RoomEditor_BuildingOpenedTwice_StaysOpen()
	{
		// The building is opened twice. A single child shows that the second open reuses the
		// loaded panel.
		var building = new GameObject("Building").AddComponent<PanelIniter>();
		building.panelName = "BuildingPanel";

		building.InitAndOpenBuilding("Bowl");
		building.InitAndOpenBuilding("Bowl");
		StandIn.Frame(Commands.Dt);

		Assert.Equal(1, building.transform.childCount);
	}

	/// <summary>
	/// The map loaded days after the last bonus, with that many days claimed.
	/// </summary>
	static void MapOnLaterDay(int days, int claimed)
	{
		// lastBonus is a short date string the given number of days back, and dailyBonus is the
		// number of days already claimed.
		PlayerPrefs.SetString("lastBonus", DateTime.Now.AddDays(-days).ToShortDateString());
		GameSave.inst.dailyBonus = claimed;
		SceneManager.LoadScene("Map");
		StandIn.Run(1f);
	}

	[Fact]
	public void DailyBonus_NewDayShowsTheDayAfterTheClaimedOnes_ClaimPaysOnce_WeekStartsAgain()
	{
		// With two days claimed, the third item (index 2) offers its claim button.
		MapOnLaterDay(1, 2);

		var panel = Active<UIDailyBonusPanel>();
		var day = panel.items[2];
		Assert.Equal("3 day", day.txt_day.text);
		Assert.True(day.btn.activeSelf);
		day.btn.GetComponent<Button>().onClick.Invoke();
		// The map's two heaps of gold pay as the map unloads (MapGold.OnDestroy).
		int gold = 2 * GameData.inst.goldCost;
		// The claim pays 300, and the map's gold adds 2 x goldCost as the map unloads.
		Assert.Equal(GameData.inst.startMoney + 300 + gold, GameSave.inst.numMoney);
		Assert.False(day.btn.activeSelf);
		Assert.Equal(DateTime.Now.ToShortDateString(), GameSave.inst.lastBonus);
		Assert.Equal(3, GameSave.inst.dailyBonus);

		SceneManager.LoadScene("Map");
		StandIn.Run(1f);
		Assert.False(Panel<UIDailyBonusPanel>().visible);
		// Reloading on the same day shows no panel, while the second unload pays the map gold
		// again.
		Assert.Equal(GameData.inst.startMoney + 300 + 2 * gold, GameSave.inst.numMoney);

		// Once every item has been claimed, the next day offers the first item again.
		MapOnLaterDay(1, panel.items.Count);
		Assert.True(Active<UIDailyBonusPanel>().items[0].btn.activeSelf);
	}

	[Fact]
	public void Tap_HiddenOrLockedButton_DoesNothing()
	{
		MapOnLaterDay(3, 2);
		int money = GameSave.inst.numMoney;
		// The third item pays only once despite two taps, and the already claimed second item pays
		// nothing.
		Run("taps 2 UIDailyBonusItem#3.Claim", "tap UIDailyBonusItem#2.Claim");
		Assert.Equal(money + 300, GameSave.inst.numMoney);

		// A purchase closes the shop, and its buy button with it; a hidden panel takes only Show.
		int gems = GameSave.inst.numPrem;
		// Beauty of 20 shows a single purchase. With the shop closed, the second OnBuyClick has no
		// effect, and BuyLifeClick on the hidden lives panel leaves the gems alone.
		Run("tap UIMapShop.Show", "tap UIShopItem#1.OnClick", "taps 2 UIMapShop.OnBuyClick", "tap UIGetMoreLivesExtendPanel.BuyLifeClick");
		Assert.Equal(20, BeautyController.inst.beautyPoints);
		Assert.Equal(gems, GameSave.inst.numPrem);

		// A start booster below its level: its toggle takes no tap.
		Run("tap UIMap.StartLevel 0", "tap UIPowerUp#1.OnSelect False");
		Assert.False(GameUI.current.PowerUpBuyPanel.visible);
		// The buy panel stays hidden and no start items are chosen.
		Assert.Empty(ItemManager.inst.startItems);
	}

	[Fact]
	public void WithoutCoins_NothingIsBought()
	{
		// 100 coins are below the first item's 200, so the no-money panel opens and no beauty is
		// added.
		GameSave.inst.numMoney = 100;
		var shop = Show<UIMapShop>();
		Active<UIShopItem>(1).OnClick();
		shop.OnBuyClick();
		Commands.Settle();
		Assert.True(UIMap.current.noMoneyPanel.visible);
		Assert.Equal(0, BeautyController.inst.beautyPoints);
	}
}
