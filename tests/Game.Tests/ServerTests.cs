/*
 * Tests the game's network paths against the server folder. Each request path is a file under it:
 * Write prepares the answers, and data the game posts is left in the matching file for ServerSave
 * and Posted to read back. Setting StandIn.ServerFolder to null cuts the connection. The
 * constructor's Start(false) leaves each test to load Preloader itself, through Boot or directly.
 * The tests cover the save copy, the sheets that fill GameData, the connection check and the
 * editor's level upload and download.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The server save, the levels file (upload and download), the sheet sync and the connection
/// check through the server stand-in (a folder), and their error paths.
/// </summary>
public class ServerTests : GameTest
{
	/// <summary>
	/// Request paths, used as file paths under the server folder. Sheets takes the sheet name at
	/// {0}.
	/// </summary>
	const string SaveFile = "game-server.example/app/save.php";
	const string Sheets = "sheets.example/exec?ssid=&sheet={0}&pass=&action=GetData";

	public ServerTests()
	{
		// The folder is set before Start(false), so it is in place before any scene makes a
		// request.
		server = NewFolder("server");
		Start(false);
	}

	string ServerPath(string file)
	{
		return Path.Combine(server, file);
	}

	static bool RunUntil(Func<bool> done, float seconds = 60)
	{
		// Advances frames of Commands.Dt until done holds or the seconds run out, then checks done
		// once more. A condition met on the last frame still passes.
		for (float t = 0; t < seconds && !done(); t += Commands.Dt)
			StandIn.Frame(Commands.Dt);
		return done();
	}

	static bool MapUp()
	{
		// The map counts as up only once Scenes.Loading is over, not merely when Map is the active
		// scene.
		return SceneManager.GetActiveScene().name == "Map" && !Scenes.Loading;
	}

	static void Boot()
	{
		SceneManager.LoadScene("Preloader");
		Assert.True(RunUntil(MapUp));
		// An extra second of frames lets the map's start-up work, such as the first save post,
		// finish before the test goes on.
		StandIn.Run(1f);
	}

	// A save as GameSave posts it: the form field data.
	static string SaveForm(int money, int prem, int level, string date)
	{
		// Builds the shape GameSave posts: a DataRoot with a date and keyed entries, turned to
		// JSON and URL-encoded after "data=" as a form body.
		var root = new GameSave.DataRoot { saveDate = date };
		root.data.Add(new GameSave.SaveData { key = "money", data = money });
		root.data.Add(new GameSave.SaveData { key = "prem", data = prem });
		root.data.Add(new GameSave.SaveData { key = "currentLevel", data = level });
		root.data.Add(new GameSave.SaveData { key = "life", data = 5 });
		return "data=" + WebUtility.UrlEncode(JsonUtility.ToJson(root));
	}

	GameSave.DataRoot ServerSave()
	{
		// Undoes SaveForm. It checks the "data=" prefix, URL-decodes the rest and parses a
		// DataRoot. If the game never posted, reading the file fails the test.
		string form = File.ReadAllText(ServerPath(SaveFile));
		Assert.StartsWith("data=", form);
		return JsonUtility.FromJson<GameSave.DataRoot>(WebUtility.UrlDecode(form.Substring("data=".Length)));
	}

	static string Loc(string term, params object[] args)
	{
		// Formats the current language's text for a term, so expected strings follow the game's
		// own templates.
		return string.Format(I2.Loc.LocalizationManager.GetTermTranslation(term), args);
	}

	// ---- Save and load with the server copy ----

	[Fact]
	public void Server_SaveCopyDifferingIsOfferedLoadedAndSentBack()
	{
		// A server copy at level 2 with 1500 coins and 60 gems differs from the fresh local save,
		// so the check panel opens.
		Write(SaveFile, SaveForm(1500, 60, 2, "01/15/2025 10:00:00"));

		SceneManager.LoadScene("Preloader");
		Assert.True(RunUntil(() => UICheckVersionPanel.inst && UICheckVersionPanel.inst.visible));
		// The server side reads level 3 for a stored currentLevel of 2, so the shown level is the
		// stored index plus one. The local side shows 1 for the fresh save.
		Assert.Equal(Loc("CheckVersionLevel", 3, 1500, 60), UICheckVersionPanel.inst.ServelLevel.text);
		Assert.Equal(Loc("CheckVersionLevel", 1, GameData.inst.startMoney, GameData.inst.startPrem), UICheckVersionPanel.inst.MyLevel.text);
		// GetData takes the server copy. The save sent back carries the local root's saveDate.
		UICheckVersionPanel.inst.GetData();
		Assert.True(RunUntil(MapUp));
		StandIn.Run(1f);

		Assert.Equal(1500, GameSave.inst.numMoney);
		Assert.Equal(60, GameSave.inst.numPrem);
		Assert.Equal(2, GameSave.inst.currentLevel);
		var sent = ServerSave();
		Assert.Equal(GameSave.inst.root.saveDate, sent.saveDate);
		Assert.Equal(1500, GameSave.GetSaveData(sent.data, "money"));
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Server_SaveProgressSurvivesRestartAndTheSameCopyIsNotOffered()
	{
		Boot();
		Assert.True(ParseMenager.inst.isPreloaderInit);
		// Changing the money alone posts a save within 0.2 seconds.
		GameSave.inst.numMoney = 1234;
		StandIn.Run(0.2f);
		Assert.Equal(1234, GameSave.GetSaveData(ServerSave().data, "money"));

		Restart(false);
		// After the restart the server copy matches the local one, so no check panel stops Boot,
		// and the money is kept.
		Boot();

		Assert.Equal(1234, GameSave.inst.numMoney);
	}

	[Fact]
	public void Server_SaveLocalChosenIsKeptAndSent()
	{
		Write(SaveFile, SaveForm(1500, 60, 2, "01/15/2025 10:00:00"));

		SceneManager.LoadScene("Preloader");
		Assert.True(RunUntil(() => UICheckVersionPanel.inst && UICheckVersionPanel.inst.visible));
		// NoGetData keeps the fresh local save, and that save then replaces the server copy.
		UICheckVersionPanel.inst.NoGetData();
		Assert.True(RunUntil(MapUp));
		StandIn.Run(1f);

		Assert.Equal(GameData.inst.startMoney, GameSave.inst.numMoney);
		Assert.Equal(GameData.inst.startMoney, GameSave.GetSaveData(ServerSave().data, "money"));
	}

	[Fact]
	public void Server_SaveWithBadJsonIsIgnored()
	{
		// The JSON breaks off inside an entry. Boot still reaches the map with the start money and
		// no exception.
		Write(SaveFile, "data=" + WebUtility.UrlEncode("{\"saveDate\": \"01/15/2025 10:00:00\", \"data\": [{\"key\""));

		Boot();

		Assert.Equal(GameData.inst.startMoney, GameSave.inst.numMoney);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Server_SaveWithoutConnectionStaysLocal()
	{
		// With no server folder, every request fails to connect.
		StandIn.ServerFolder = null;

		Boot();
		GameSave.inst.numMoney = 900;
		StandIn.Run(0.2f);

		// Nothing is written to the server folder, yet the money comes back after the restart from
		// the local save alone.
		Assert.Empty(Directory.GetFileSystemEntries(server));
		Restart(false);
		StandIn.ServerFolder = null;
		Boot();
		Assert.Equal(900, GameSave.inst.numMoney);
	}

	// ---- Game data from the sheets ----

	// The Preloader with loadGameData on, as the player's --sync setting.
	static void SheetsPreloader()
	{
		// Turns on the sheet download for the next Preloader load.
		Scenes.SyncSheets = true;
	}

	void WriteSheets(string config)
	{
		// Each sheet is written to its own file. Config comes from the caller, so a broken Config
		// can sit beside good sheets.
		Write(string.Format(Sheets, "Shop"), "[{\"name\": \"Bench\", \"level\": 0, \"beauty\": 25, \"cost\": 250}]");
		Write(string.Format(Sheets, "CrystalShop"), "[{\"count\": 12, \"price\": \"0.99\", \"paymentId\": \"gempack_1\", \"priceDollar\": \"0.99\"}]");
		Write(string.Format(Sheets, "LevelCoins"), "[{\"coins\": 60, \"complexity\": 0}, {\"coins\": 90, \"complexity\": 1}]");
		Write(string.Format(Sheets, "LevelConfig"), "[{\"move1\": 5, \"move5\": 10, \"move10\": 20, \"move10p\": 30}, {\"move1\": 10, \"move5\": 20, \"move10\": 30, \"move10p\": 40}]");
		Write(string.Format(Sheets, "Config"), config);
		Write(string.Format(Sheets, "Items"), "[{\"name\": \"ItemSteps\", \"type\": 0, \"price\": 7, \"desc\": \"ItemStepsDesc\"}]");
		Write(string.Format(Sheets, "BeautyLevels"), "[{\"points\": 40}, {\"points\": 100}]");
		Write(string.Format(Sheets, "Achievs"), "[{\"name\": \"AchChampion\", \"crystal\": 6, \"need\": 400}]");
	}

	/// <summary>
	/// Each key/value row lands on a GameData field. The test below pairs them: start_money to
	/// startMoney, start_crystal to startPrem, price_life to priceLifeItem, price_step to
	/// priceStepsItem, gold_cost to goldCost and money_beauty_level to moneyBeautyLevel.
	/// </summary>
	const string Config = "[{\"key\": \"start_money\", \"value\": 1000}, {\"key\": \"start_crystal\", \"value\": 50}, "
		+ "{\"key\": \"price_life\", \"value\": 8}, {\"key\": \"price_step\", \"value\": 7}, "
		+ "{\"key\": \"gold_cost\", \"value\": 12}, {\"key\": \"money_beauty_level\", \"value\": 15}]";

	// GameData's Inspector values, the defaults a failed sheet leaves.
	[Serializable]
	class Defaults
	{
		/// <summary>
		/// The field names match GameData's, so JsonUtility reads the same values out of the
		/// Inspector JSON and skips every other key.
		/// </summary>
		public int startMoney = 0;
		public System.Collections.Generic.List<int> beautyLevelsPoint = null;
		public System.Collections.Generic.List<UICrystalPanel.CrystalData> listCrystalData = null;
	}

	static Defaults Inspector()
	{
		// Parses the Inspector/GameData text asset from Resources into Defaults.
		return JsonUtility.FromJson<Defaults>(Resources.Load<TextAsset>("Inspector/GameData").text);
	}

	[Fact]
	public void Server_SheetsFillGameDataAndApplyIt()
	{
		WriteSheets(Config);
		SheetsPreloader();

		Boot();

		var gd = GameData.inst;
		Assert.Equal(1000, gd.startMoney);
		Assert.Equal(50, gd.startPrem);
		Assert.Equal(8, gd.priceLifeItem);
		Assert.Equal(7, gd.priceStepsItem);
		Assert.Equal(12, gd.goldCost);
		Assert.Equal(15, gd.moneyBeautyLevel);
		Assert.Equal(250, Assert.Single(gd.listShopItemData).cost);
		Assert.Equal("gempack_1", Assert.Single(gd.listCrystalData).paymentId);
		Assert.Equal(new[] { 60, 90 }, gd.listLevelCoins.ConvertAll(c => c.coins));
		Assert.Equal(new[] { 5, 10 }, gd.listLevelComplexity.ConvertAll(c => c.move1));
		// BeautyLevels points 40 and 100 become running totals after a leading 0: 0, 40, and
		// 40+100 = 140.
		Assert.Equal(new[] { 0, 40, 140 }, gd.beautyLevelsPoint);
		// The Items sheet's price of 7 reaches ItemManager as the Steps item's price.
		Assert.Equal(7, ItemManager.inst.GetItemData(ItemManager.ItemType.Steps).price);
		var champion = AchievementsManager.inst.GetItems().Find(a => a.name == "AchChampion");
		// The Achievs row with need 400 gives AchChampion a single level.
		Assert.Equal(400, Assert.Single(champion.listAchiv).need);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Server_SheetShopValuesReachTheShop()
	{
		WriteSheets(Config);
		SheetsPreloader();
		Boot();

		Run("tap UIMapShop.Show");
		// The sheet's cost of 250 shows on the shop item, and buying it adds its 25 beauty points.
		Assert.Equal("250", UnityEngine.Object.FindObjectOfType<UIShopItem>().costText.text);
		Run("tap UIShopItem#1.OnClick", "tap UIMapShop.OnBuyClick");
		Assert.Equal(25, BeautyController.inst.beautyPoints);
	}

	[Fact]
	public void Server_SheetsWrongPasswordLeavesTheDefaults()
	{
		// Every sheet answers with a quoted string instead of an array, so none of them is
		// applied.
		foreach (var sheet in new[] { "Shop", "CrystalShop", "LevelCoins", "LevelConfig", "Config", "Items", "BeautyLevels", "Achievs" })
			Write(string.Format(Sheets, sheet), "\"Incorrect Password.\"");
		SheetsPreloader();

		Boot();

		var defaults = Inspector();
		Assert.Equal(defaults.startMoney, GameData.inst.startMoney);
		Assert.Equal(defaults.beautyLevelsPoint, GameData.inst.beautyLevelsPoint);
		// The crystal lists are compared by count, since the two lists hold objects created
		// separately.
		Assert.Equal(defaults.listCrystalData.Count, GameData.inst.listCrystalData.Count);
	}

	[Fact]
	public void Server_SheetWithBadJsonLeavesItsDefaultsOthersLand()
	{
		// Only Config is broken. Start money stays at its Inspector value while BeautyLevels still
		// gives 0, 40, 140.
		WriteSheets("[{\"key\": \"start_money\", \"value\"");
		SheetsPreloader();

		Boot();

		Assert.Equal(Inspector().startMoney, GameData.inst.startMoney);
		Assert.Equal(new[] { 0, 40, 140 }, GameData.inst.beautyLevelsPoint);
	}

	[Fact]
	public void Server_SheetsMissingOrOfflineLeaveTheDefaults()
	{
		// Only Config exists, so it lands while the missing sheets leave their defaults.
		Write(string.Format(Sheets, "Config"), Config);
		SheetsPreloader();
		Boot();
		Assert.Equal(1000, GameData.inst.startMoney);
		Assert.Equal(Inspector().beautyLevelsPoint, GameData.inst.beautyLevelsPoint);

		Restart(false);
		// Offline, even Config stays at its default.
		StandIn.ServerFolder = null;
		SheetsPreloader();
		Boot();
		Assert.Equal(Inspector().startMoney, GameData.inst.startMoney);
	}

	// ---- Connection check ----

	[Fact]
	public void Server_OfflineShowsNoInternetAndConnectReloadsTheScene()
	{
		StandIn.ServerFolder = null;
		Boot();
		var map = UIMap.current;

		// A check made offline marks ConnectionManager offline and shows the no-internet panel.
		UINoInternerMsg.inst.CheckInternet();
		StandIn.Run(0.5f);
		Assert.False(ConnectionManager.inst.isOnline);
		Assert.True(UINoInternetPanel.inst.visible);

		StandIn.ServerFolder = server;
		// A google.com file under the folder gives the connection check its answer.
		Write("google.com", "ok");
		UINoInternetPanel.inst.OnConnectClick();
		// Connect reloads the scene; a new UIMap.current shows that the reload happened.
		Assert.True(RunUntil(() => UIMap.current && UIMap.current != map));
		StandIn.Run(1f);
		UINoInternerMsg.inst.CheckInternet();
		StandIn.Run(0.5f);
		Assert.True(ConnectionManager.inst.isOnline);
		Assert.False(UINoInternetPanel.inst.visible);
		Assert.Empty(StandIn.Exceptions);
	}

	// ---- Levels upload and download ----

	const string LevelsFile = "levels.example/game/11.01level.txt";
	const string MailFile = "game-server.example/app/mail.php";

	/// <summary>
	/// Two 9x9 levels with steps goals of 20 and 25, under version 11.01 to match the LevelsFile
	/// name.
	/// </summary>
	const string TwoLevels = "<?xml version=\"1.0\" encoding=\"utf-8\"?><xml version=\"11.01\"><chapters><chapter><level_data>"
		+ "<level index=\"0\"><field rows=\"9\" cols=\"9\"/><requirements><requirement stat=\"t_steps\" count=\"20\"/></requirements></level>"
		+ "<level index=\"1\"><field rows=\"9\" cols=\"9\"/><requirements><requirement stat=\"t_steps\" count=\"25\"/></requirements></level>"
		+ "</level_data></chapter></chapters></xml>";

	static void Editor()
	{
		// Boots to the map first, so the game's managers exist when EditorScene opens.
		Boot();
		SceneManager.LoadScene("EditorScene");
		StandIn.Run(1f);
	}

	System.Collections.Generic.Dictionary<string, string> Posted(string file)
	{
		var fields = new System.Collections.Generic.Dictionary<string, string>();
		// Splits the posted body on "&" and each pair at its first "=", URL-decoding only the
		// value.
		foreach (var pair in File.ReadAllText(ServerPath(file)).Split('&'))
		{
			int eq = pair.IndexOf('=');
			fields[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return fields;
	}

	[Fact]
	public void Server_LevelsUploadPostsTheLevels()
	{
		Editor();
		var mail = UnityEngine.Object.FindObjectOfType<SendEmail>();
		mail.tex.text = "maker@example.com";

		// Mail posts ver, mail and data, where data holds the levels as Base64-encoded UTF-8 text.
		mail.Mail();
		StandIn.Run(0.5f);

		var form = Posted(MailFile);
		Assert.Equal("11.01", form["ver"]);
		Assert.Equal("maker@example.com", form["mail"]);
		string levels = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(form["data"]));
		Assert.Contains("<level_data>", levels);
		Assert.Equal("levels v11.01 successfully uploaded to the server", UIMsgPanel.inst.MSG.text);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Server_LevelsUploadOfflineSaysItFailed()
	{
		StandIn.ServerFolder = null;
		Editor();

		UnityEngine.Object.FindObjectOfType<SendEmail>().Mail();
		StandIn.Run(0.5f);

		Assert.Equal("levels upload failed: Cannot connect to host", UIMsgPanel.inst.MSG.text);
		// Offline, the message carries the connect error and no file is written.
		Assert.Empty(Directory.GetFileSystemEntries(server));
	}

	[Fact]
	public void Server_LevelsDownloadReplacesTheLevelsAndReloadsTheEditor()
	{
		Write(LevelsFile, TwoLevels);
		Editor();
		var editor = EditorField.inst;
		// The count must differ from 2 beforehand, so the download's effect can be seen.
		Assert.NotEqual(2, LevelManager.inst.GetLevelsCount(0));
		editor.OnClickNextLevel();
		editor.OnClickNextLevel();

		editor.LoadFromServer();
		// A new EditorField.inst instance is how the test knows the editor reloaded.
		Assert.True(RunUntil(() => EditorField.inst && EditorField.inst != editor));
		StandIn.Run(1f);

		Assert.Equal(2, LevelManager.inst.GetLevelsCount(0));
		Assert.Equal(25, LevelManager.inst.GetLevelData(0, 1).requirements[0].count);
		Assert.Equal("2", EditorField.inst.numLevelLabel.text);
		Assert.Equal("levels v11.01 successfully downloaded from the server", UIMsgPanel.inst.MSG.text);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Server_LevelsDownloadMissingOrOfflineKeepsTheLevels()
	{
		Editor();
		var editor = EditorField.inst;
		int count = LevelManager.inst.GetLevelsCount(0);

		editor.LoadFromServer();
		StandIn.Run(1f);
		// With no levels file the answer is 404 Not Found, and with no folder it is the connect
		// error. Either way, the level count and the editor instance stay the same.
		Assert.Equal("levels download failed: 404 Not Found", UIMsgPanel.inst.MSG.text);
		StandIn.ServerFolder = null;
		editor.LoadFromServer();
		StandIn.Run(1f);
		Assert.Equal("levels download failed: Cannot connect to host", UIMsgPanel.inst.MSG.text);

		Assert.Equal(count, LevelManager.inst.GetLevelsCount(0));
		Assert.Same(editor, EditorField.inst);
	}
}
