using System;
using System.Collections.Generic;
using System.Reflection;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes the game loads by name, as the scene files held them: root objects with the
/// project's components, the references between them, prefabs, Inspector values and the clips
/// whose events the code waits for.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The preloader syncs the game data from the sheets (Preloader.loadGameData).
	/// </summary>
	public static bool SyncSheets;

	/// <summary>
	/// Registers the builders. Call after StandIn.Reset, which forgets the sceneLoaded hook.
	/// </summary>
	public static void Register()
	{
		StandIn.RegisterScene("Preloader", Preloader);
		StandIn.RegisterScene("Map", Map);
		StandIn.RegisterScene("Game", Game);
		StandIn.RegisterScene("EditorScene", EditorScene);
		SceneManager.sceneLoaded += HideAwakened;
	}

	/// <summary>
	/// Loads Preloader and runs frames until the map is up (at most a minute of game time).
	/// </summary>
	public static void Boot()
	{
		SceneManager.LoadScene("Preloader");
		for (float t = 0; t < 60 && (SceneManager.GetActiveScene().name != "Map" || Loading); t += 0.5f)
			StandIn.Run(0.5f);
		StandIn.Run(1f);
	}

	/// <summary>
	/// A scene load asked for with LoadingMenager.Load is under way.
	/// </summary>
	public static bool Loading
	{
		get { return LoadingMenager.inst && LoadingMenager.inst.IsInvoking(); }
	}

	// Panels that set a static reference in Awake: active when the scene loads, then hidden, as
	// their Animator's "showing" = false hid them in the scene.
	static readonly List<GameObject> awakened = new List<GameObject>();

	static T Awakened<T>(T panel) where T : Component
	{
		awakened.Add(panel.gameObject);
		return panel;
	}

	static void HideAwakened(Scene scene, LoadSceneMode mode)
	{
		foreach (var go in awakened)
			if (go)
				go.SetActive(false);
		awakened.Clear();
	}

	static void Camera()
	{
		var cam = Add<Camera>("Main Camera", null);
		cam.tag = "MainCamera";
	}

	// ---- Preloader ----

	/// <summary>
	/// The first scene: the objects kept over every scene load (children of GameData, which calls
	/// DontDestroyOnLoad), in the order they must wake, then the preloader with its progress bar.
	/// </summary>
	static void Preloader()
	{
		var levels = Resources.Load<TextAsset>("levels");
		var data = Obj("GameData");
		var gameData = Add<GameData>(data);
		gameData.levelsAsset = levels;
		Add<GameDataConnecter>(data);
		// GameStatistic and AchievementsManager before GameSave, which loads into them.
		Add<GameStatistic>("GameStatistic", data);
		Add<AchievementsManager>("AchievementsManager", data);
		Add<ItemManager>("ItemManager", data);
		Add<LevelManager>("LevelManager", data).textAsset = levels;
		Add<BeautyController>("BeautyController", data);
		Add<DialogMan>("DialogMan", data);
		Add<SocialManager>("SocialManager", data);
		Add<ParseMenager>("ParseMenager", data);
		Add<LoadingMenager>("LoadingMenager", data);
		Add<UnityAds>("UnityAds", data);
		Add<TimeManager>("TimeManager", data);
		Add<NornemexLevelManager>("NornemexLevelManager", data);
		Sounds(Add<Sounds>("Sounds", data));
		Add<GameSave>("GameSave", data).audioMixer = new UnityEngine.Audio.AudioMixer { name = "Mixer" };

		Camera();
		var canvas = Obj("Canvas");
		var preloader = Add<global::Preloader>(canvas);
		preloader.version = Label("Version", canvas);
		preloader.progressBar = Add<Slider>("ProgressBar", Obj("Loading", canvas));
		// The GameData above is the bundled data, or with SyncSheets the one synced from the sheets.
		preloader.loadGameData = SyncSheets;
		preloader.gameDataBundle = SyncSheets ? null : data;
		preloader.gameData = SyncSheets ? data : Obj("GameDataSheets", null, false);
		var menu = Add<UIMainMenu>("MainMenu", canvas);
		menu.Comics = Add<UIComics>("Comics", menu.gameObject, false);
		Awakened(Add<UICheckVersionPanel>("CheckVersionPanel", canvas));
		FillUI(canvas);
	}

	/// <summary>
	/// Shop items are keyed by their prefab's name: each gets a prefab of its own name.
	/// </summary>
	static void ShopItems(ShopDataBase shop)
	{
		foreach (var item in shop._items)
			if (item.Prefab == null)
				item.Prefab = SpritePrefab(item.name);
	}

	static readonly string[] clips = { "click_1", "swap", "swap_wrong", "error", "buying_crystal",
		"items_collected", "bush_closes", "bush_opens", "falling_1_ed", "falling_3_ed", "round_moving", "nut",
		"butterfly", "match", "stripped_bomb", "match_5", "match_6", "match_7", "bomb_accumulation",
		"multibonus_accumulation", "multibonus", "energy", "fly_element", "blocker_ice", "blocker_water_lilly",
		"blocker_grass", "blocker_box", "combo", "bomb", "out_of_moves", "coins_goin", "window_open_ed",
		"window_close_ed", "full_energy01" };

	static void Sounds(Sounds sounds)
	{
		sounds.clips = Array.ConvertAll(clips, name => Resources.Load<AudioClip>(name));
	}

	// ---- Map ----

	/// <summary>
	/// The map, as far as the start of a level needs: UIMap with its panels, the main panel, the
	/// player's money, gems and lives, and the tutorial. The shop catalogue wakes here, after the
	/// preloader's sheet sync, and takes the synced values.
	/// </summary>
	static void Map()
	{
		Camera();
		ShopItems(Add<ShopDataBase>("ShopDataBase", null));
		var canvas = Obj("Canvas");
		var map = Add<UIMap>(canvas);
		MapLevels(canvas);
		var player = Obj("PlayerPanel", canvas);
		Add<UIPlayerDataText>(Label("Money", player).gameObject).dataName = "money";
		Add<UIPlayerDataText>(Label("Gems", player).gameObject).dataName = "prem";
		Add<UILifeTextBinding>(Label("Lives", player).gameObject).dataName = "life";
		Add<UIGotLifeTime>(Label("LifeTime", player).gameObject);
		map.mainPanel = Add<UIMainPanel>("MainPanel", canvas);
		Add<QuestManager>("QuestManager", null);
		BackPanel(canvas);
		Awakened(Add<UICrystalPanel>("CrystalPanel", canvas));
		Add<ConnectionManager>("ConnectionManager", null);
		Add<UINoInternerMsg>("NoInternetMsg", canvas).panel = Awakened(Add<UINoInternetPanel>("NoInternetPanel", canvas));
		var noLives = Add<UINoMoreLivesPanel>("NoMoreLivesPanel", canvas, false);
		noLives.adsButton = Click("Ads", noLives.gameObject, noLives.ShowAds).gameObject;
		map.noMoreLivesPanel = noLives;
		map.noMoreLevels = Add<UIBasePanel>("NoMoreLevelsPanel", canvas, false);
		map.dailyBonusPanel = Add<UIDailyBonusPanel>("DailyBonusPanel", canvas, false);
		MapQuest(canvas, map);
		Tutorial<UITutorialStep>(canvas);
		MapPet(canvas, map);
		MapShop(canvas, map);
		MapEditor(canvas, map);
		FillUI(canvas);
	}

	/// <summary>
	/// A marker a level, named "Level (i)" as UIMapLevel reads its index, its button bound to OnClick.
	/// </summary>
	static void MapLevels(GameObject canvas)
	{
		var levels = Obj("Levels", canvas);
		for (int i = 0; i < LevelManager.inst.GetLevelsCount(0); i++)
		{
			var marker = Add<UIMapLevel>("Level (" + i + ")", levels);
			Add<Button>(marker.gameObject).onClick.AddListener(marker.OnClick);
		}
	}

	static UIBackPanel BackPanel(GameObject canvas)
	{
		var back = Awakened(Add<UIBackPanel>("BackPanel", canvas));
		back.isModal = false;
		return back;
	}

	/// <summary>
	/// The tutorial: its steps from the Inspector values, each shown by a panel of its own whose
	/// text is the step's term ("map_hello": TutorMapHello).
	/// </summary>
	static void Tutorial<T>(GameObject canvas) where T : UITutorialStep
	{
		var go = Obj("Tutorial", canvas);
		Add<Image>(go);
		var tutorial = Add<TutorialMan>(go);
		foreach (var step in (List<TutorialMan.TutorStep>)Get(tutorial, "steps"))
		{
			var panel = Add<T>("Tutor_" + step.id, canvas, false);
			var term = "Tutor" + string.Concat(Array.ConvertAll(step.id.Split('_'), w => char.ToUpper(w[0]) + w.Substring(1)));
			Add<I2.Loc.Localize>(Label("Text", panel.gameObject).gameObject).Term = term;
			step.panel = panel;
		}
	}

	// ---- Game ----

	/// <summary>
	/// A level: the game controller with the assets, the board (off until the level starts), the
	/// level and its HUD, the start, result and shop panels.
	/// </summary>
	static void Game()
	{
		Camera();
		GameController();
		var board = Board(false);
		var level = Add<global::Level>("Level", null);
		level.gameField = board;

		var canvas = Obj("Canvas");
		var ui = Add<GameUI>(canvas);
		ui.fxContainer = Add<RectTransform>("Fx", canvas);
		var touch = Obj("TouchPanel", canvas);
		Add<Image>(touch);
		Add<TouchPanel>(touch);
		Hud(canvas, ui, level, board);
		ui.StartLevelPanel = StartLevelPanel(canvas);
		var text = board.GetComponent<Match3Text>();
		ui.SummaryPanel = Summary(canvas, text);
		ui.OutStepsPanel = Add<UIOutStepsPanel>("OutStepsPanel", canvas, false);
		ui.OutStepsPanel.match3text = text;
		Click("BuySteps", ui.OutStepsPanel.gameObject, ui.OutStepsPanel.OnBuyStepsClick);
		Click("Close", ui.OutStepsPanel.gameObject, ui.OutStepsPanel.OnClickClose);
		ui.PausePanel = Add<UIPausePanel>("PausePanel", canvas, false);
		ui.PausePanel.match3text = text;
		ui.LosLifePanel = Add<UILoseLifePanel>("LoseLifePanel", canvas, false);
		ui.LosLifePanel.match3text = text;
		ui.PowerUpBuyPanel = Add<UIPowerUpBuyPanel>("PowerUpBuyPanel", canvas, false);
		ui.settingsPanel = Add<UISettingsPanel>("SettingsPanel", canvas, false);
		ui.settingsPanelVk = Add<UISettingPanelVK>("SettingsPanelVk", canvas, false);
		BackPanel(canvas);
		Awakened(Add<UICrystalPanel>("CrystalPanel", canvas));
		CrystalShop(canvas);
		BonusFx(canvas);
		EditGame(canvas);
		TutorField(canvas);
		Tutorial<UITutorialGameStep>(canvas);
		FillUI(canvas);
	}

	/// <summary>
	/// The object whose Assets hold the prefabs and sprites by name; the spawner and the effects
	/// use the same Assets.
	/// </summary>
	static void GameController()
	{
		var go = Obj("GameController");
		var assets = Add<Assets>(go);
		assets.prefabs = AssetPrefabs();
		assets.sprites = Array.ConvertAll(sprites, name => Resources.Load<Sprite>(name));
		Add<global::GameController>(go);
		Add<Spawner>(go).assets = assets;
		Add<Fx.FxManager>(go).assets = assets;
		Add<Params>(go);
	}

	static readonly string[] sprites = { "t_score", "t_steps", "t_time", "t_stars", "t_matchElem0",
		"t_matchElem1", "t_matchElem2", "t_matchElem3", "t_matchElem4", "t_matchElem5", "t_matchElem6",
		"t_matchUnder", "t_matchBrick", "t_nut", "t_nuts", "t_matchPizza", "t_matchMoreStep", "t_special",
		"t_downElem", "super_bomb", "under_part", "brick_part" };

	static readonly string[] effects = { "GarbageFx", "JewelExplos", "JewelExplosPS", "special", "damage",
		"stepToBonus", "linePS", "bombPS", "DoubleBombFx", "SuperBonusFx", "fieldCellMove", "fieldCell1",
		"fieldCell2", "DownArrow" };

	/// <summary>
	/// Bonus marks by BonusType name, effects, board cells, the tiles by CellFlag name (with their
	/// "&lt;flag&gt;Fx"), the bee and the flying score.
	/// </summary>
	static GameObject[] AssetPrefabs()
	{
		var list = new List<GameObject>();
		foreach (Jewel.BonusType type in Enum.GetValues(typeof(Jewel.BonusType)))
			if (type != Jewel.BonusType.None)
				list.Add(SpritePrefab(type.ToString()));
		foreach (var name in effects)
			list.Add(SpritePrefab(name));
		foreach (CellFlag flag in Enum.GetValues(typeof(CellFlag)))
		{
			if (flag == CellFlag.None || flag == CellFlag.Bee)
				continue;
			list.Add(TilePrefab(flag));
			list.Add(SpritePrefab(flag + "Fx"));
		}
		list.Add(Prefab("Bee", go => { Obj("core", go).AddComponent<Animator>(); go.AddComponent<Bee>(); }));
		list.Add(Prefab("ScoreFlyFx", go => Obj("Score", go).AddComponent<Text>()));
		return list.ToArray();
	}

	/// <summary>
	/// A tile with three hit-point graphics (child i shows at HP i+1); pizza and more-steps take
	/// three hits.
	/// </summary>
	static GameObject TilePrefab(CellFlag flag)
	{
		return Prefab(flag.ToString(), go => {
			var gr = Obj("gr", go);
			for (int i = 0; i < 3; i++)
				Obj("hp" + (i + 1), gr);
			var tile = go.AddComponent<Tile>();
			tile.gr = gr.transform;
			tile.maxHP = flag == CellFlag.Pizza || flag == CellFlag.MoreStep ? 3 : 1;
		});
	}

	/// <summary>
	/// A jewel of each type (0-6 colours, 7 the down jewel, 15 the garbage piece): graphics as
	/// child 0.
	/// </summary>
	static Jewel[] JewelPrefabs()
	{
		var jewels = new Jewel[16];
		for (int t = 0; t < jewels.Length; t++)
		{
			int type = t;
			jewels[t] = Prefab("Jewel" + t, go => {
				Obj("Graphics", go).AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("t_matchElem" + type);
				go.AddComponent<Jewel>().type = type;
			}).GetComponent<Jewel>();
		}
		return jewels;
	}

	/// <summary>
	/// The board object "GameField" and the components the code fetches from it. The bot is off
	/// (on only in the editor's bot mode).
	/// </summary>
	static GameField Board(bool active, bool editor = false)
	{
		var go = Obj("GameField", null, active);
		var field = Add<GameField>(go);
		field.jewelSelect = Obj("JewelSelect", go).transform;
		field.fieldBG = Obj("FieldBG", go).transform;
		field.JewelPrefabs = JewelPrefabs();
		Add<Match3Logic>(go);
		Add<Match3Bot>(go).enabled = false;
		Add<Match3Hint>(go);
		Add<Match3EndGame>(go);
		var power = Add<PowerController>(go);
		power.animator = Add<Animator>("Power", go);
		power.animator.AddClip("MultiBimb", 1f);
		Add<Match3Text>(go);
		if (editor)
			Add<EditorField>(go);
		return field;
	}

	/// <summary>
	/// The level's HUD (hidden until the level starts, so that its goals bind then): goals, moves
	/// left, score bar and score, the power meter, and the in-level boosters.
	/// </summary>
	static void Hud(GameObject canvas, GameUI ui, global::Level level, GameField board)
	{
		var hud = Add<UIBasePanel>("MainPanel", canvas, false);
		hud.isModal = false;
		ui.MainPanel = hud;
		var bar = Add<UIRequirementBar>("Goals", hud.gameObject);
		ui.RequirementBar = bar;
		bar.items = new UIRequirement[3];
		for (int i = 0; i < bar.items.Length; i++)
			bar.items[i] = Goal("Goal" + (i + 1), bar.gameObject);
		Set(level, "stepsReqUI", Goal("Moves", hud.gameObject));
		var score = Obj("ScoreBar", hud.gameObject);
		Add<Slider>("Slider", score);
		var stars = Add<RectTransform>("Stars", score).gameObject;
		var active = Add<RectTransform>("StarsActive", score).gameObject;
		for (int i = 0; i < 3; i++)
		{
			Add<RectTransform>("Star" + (i + 1), stars);
			Add<RectTransform>("Star" + (i + 1), active).gameObject.SetActive(false);
		}
		Add<Fx.EffectProc>(score);
		Add<UIScoreBar>(score);
		Add<UITextCounter>(Label("Score", hud.gameObject).gameObject).statName = "t_score";
		Add<UIStepPosition>("StepPosition", hud.gameObject);
		Set(board.GetComponent<PowerController>(), "slider", Add<Slider>("Power", hud.gameObject));
		foreach (var type in new[] { ItemManager.ItemType.Steps, ItemManager.ItemType.Mix, ItemManager.ItemType.Twist,
			ItemManager.ItemType.Del, ItemManager.ItemType.Cross, ItemManager.ItemType.Swap, ItemManager.ItemType.Broom })
			Booster(hud.gameObject, type);
	}

	/// <summary>
	/// A goal: the goal's icon, the tick shown when done and the piece that flies to it (its
	/// count's label is filled in).
	/// </summary>
	static UIRequirement Goal(string name, GameObject parent)
	{
		var go = Obj(name, parent);
		var goal = Add<UIRequirement>(go);
		goal.icon = Add<Image>("Icon", go);
		goal.tick = Obj("Tick", go, false);
		goal.PrefabFx = Prefab("GoalFx", fx => {
			Obj("Trail", fx).AddComponent<ChangeColor>();
			fx.AddComponent<Image>();
		});
		return goal;
	}

	static void Booster(GameObject hud, ItemManager.ItemType type)
	{
		var go = Obj("Bonus" + type, hud);
		var toggle = Add<Toggle>(go);
		toggle.isOn = false;
		var bonus = Add<UIBonus>(go);
		bonus.itemType = type;
		bonus.textNum = Obj("Count", go);
		Label("Text", bonus.textNum);
		bonus.btnPlus = Click("Plus", go, bonus.OnClickBtnPlus).gameObject;
		bonus.priceCount = Label("Price", go);
		toggle.onValueChanged.AddListener(bonus.OnValueChange);
	}

	/// <summary>
	/// The start panel with its level number and the start boosters.
	/// </summary>
	static UIStartLevelPanel StartLevelPanel(GameObject canvas)
	{
		var panel = Add<UIStartLevelPanel>("StartLevelPanel", canvas, false);
		foreach (var type in new[] { ItemManager.ItemType.Bomb1, ItemManager.ItemType.Bomb2, ItemManager.ItemType.Super })
		{
			var go = Obj("PowerUp" + type, panel.gameObject);
			var powerUp = Add<UIPowerUp>(go);
			powerUp.itemType = type;
			powerUp.toggle = Add<Toggle>(go);
			// On, as a toggle starts in the editor: turned off it chooses the booster (UIPowerUp.OnSelect).
			powerUp.toggle.isOn = true;
			powerUp.toggle.onValueChanged.AddListener(powerUp.OnSelect);
			powerUp.btnPlus = Click("Plus", go, powerUp.OnClickBtnPlus).gameObject;
		}
		return panel;
	}

	/// <summary>
	/// The result: win (its total counts up by an effect sent to the text; next level or the map),
	/// lose (replay or close) and no-more-levels (close) panels.
	/// </summary>
	static UISammaryPanel Summary(GameObject canvas, Match3Text text)
	{
		var summary = Add<UISammaryPanel>("Summary", canvas);
		summary.match3text = text;
		summary.winPanel = Add<UILevelResultWin>("WinPanel", canvas, false);
		var total = Label("TotalMoney", summary.winPanel.gameObject);
		Add<Fx.EffectProc>(total.gameObject);
		Set(summary.winPanel, "totalMoneyText", total);
		Click("NextLevel", summary.winPanel.gameObject, summary.OnNextLevelClick);
		Click("Map", summary.winPanel.gameObject, summary.OnNextClick);
		summary.losePanel = Add<UIBasePanel>("LosePanel", canvas, false);
		Click("Replay", summary.losePanel.gameObject, summary.OnReplayClick);
		Click("Close", summary.losePanel.gameObject, summary.OnCloseClick);
		summary.noMoreLevels = Add<UIBasePanel>("NoMoreLevelsPanel", canvas, false);
		Click("Close", summary.noMoreLevels.gameObject, summary.OnCloseClick);
		return summary;
	}

	/// <summary>
	/// The booster overlays; each hides itself in Awake and ends on its clip's OnComplete event.
	/// </summary>
	static void BonusFx(GameObject canvas)
	{
		var line = Add<UIBonusLineFx>("BonusLineFx", canvas);
		Add<RectTransform>(line.gameObject);
		line.verticalPos = Add<RectTransform>("Vertical", line.gameObject);
		Clip(line, "show");
		var del = Add<UIBonusDelFx>("BonusDelFx", canvas);
		Add<RectTransform>(del.gameObject);
		Clip(del, "show").defaultState = "show";
		var swap = Add<UIBonusSwapFx>("BonusSwapFx", canvas);
		foreach (var dir in new[] { "Left", "Right", "Up", "Down", "LeftUp", "RightUp", "LeftDown", "RightDown" })
			Clip(swap, "mitten" + dir);
		Clip(Add<UIBonusTwistFx>("BonusTwistFx", canvas), "show").defaultState = "show";
	}

	/// <summary>
	/// The cover over the board that a game tutorial step opens cell by cell (a child a cell).
	/// </summary>
	static void TutorField(GameObject canvas)
	{
		var cover = Awakened(Add<UITutorField>("TutorField", canvas));
		cover.field = Obj("Field", cover.gameObject).transform;
		for (int i = 0; i < 81; i++)
			Add<Image>("Cell" + i, cover.field.gameObject);
	}

	static Animator Clip(Component c, string state)
	{
		var animator = c.GetComponent<Animator>() ?? c.gameObject.AddComponent<Animator>();
		animator.AddClip(state, 1f, "OnComplete");
		return animator;
	}

	// ---- EditorScene ----

	/// <summary>
	/// The level editor: the assets, the board with its EditorField, the level's settings
	/// (inputs named by goal stat and reward item, a chance slider (0-100) a jewel type named by
	/// the type, on while its toggle is), the step list and the level list (each shown and hidden
	/// by its buttons) and the mail form.
	/// </summary>
	static void EditorScene()
	{
		Camera();
		GameController();
		var board = Board(true, true);
		var canvas = Obj("Canvas");
		var editor = board.GetComponent<EditorField>();
		editor.numLevelLabel = Label("NumLevel", canvas);
		editor.chapterDropdown = Add<Dropdown>("Chapters", canvas);
		Set(board.GetComponent<PowerController>(), "slider", Add<Slider>("Power", canvas));
		LevelSettings(canvas);
		var steps = Add<UIEditStepsPanel>("StepsPanel", canvas, false);
		steps.gf = board;
		steps.Contant = Obj("Content", steps.gameObject).transform;
		Add<UIEditStepItem>("Step", steps.Contant.gameObject);
		Shows("Steps", canvas, steps.gameObject, true);
		Shows("Close", steps.gameObject, steps.gameObject, false);
		var levels = Add<UILevelPanel>("LevelPanel", canvas, false);
		Shows("Levels", canvas, levels.gameObject, true);
		Shows("Close", levels.gameObject, levels.gameObject, false);
		levels.container = Add<RectTransform>("Content", levels.gameObject);
		Add<RectTransform>("Plus", levels.container.gameObject);
		levels.ItemPrefab = Prefab("LevelItem", go => {
			Obj("Text", go).AddComponent<Text>();
			go.AddComponent<UILevelNumItem>();
		});
		Add<SendEmail>("Mail", canvas);
		var msg = Add<UIMsgPanel>("MsgPanel", canvas);
		Add<RectTransform>(msg.gameObject);
		BackPanel(canvas);
		FillUI(canvas);
	}

	static readonly string[] goals = { "t_steps", "t_time", "t_score", "t_stars", "t_matchElem0", "t_matchElem1",
		"t_matchElem2", "t_matchElem3", "t_matchElem4", "t_matchElem5", "t_matchElem6", "t_matchUnder",
		"t_matchBrick", "t_nut", "t_matchPizza", "t_matchMoreStep", "t_special", "t_downElem" };

	static void LevelSettings(GameObject canvas)
	{
		var settings = Add<UISettingLevelPanel>("SettingLevelPanel", canvas);
		settings.ReqInputs = Obj("Requirements", settings.gameObject).transform;
		foreach (var stat in goals)
			Add<InputField>(stat, settings.ReqInputs.gameObject);
		settings.StartsInputs = Obj("Stars", settings.gameObject).transform;
		for (int i = 0; i < 3; i++)
			Add<InputField>("Star" + (i + 1), settings.StartsInputs.gameObject);
		settings.RewardsInputs = Obj("Rewards", settings.gameObject).transform;
		foreach (ItemManager.ItemType item in Enum.GetValues(typeof(ItemManager.ItemType)))
			if (item != ItemManager.ItemType.None)
				Add<InputField>(item.ToString(), settings.RewardsInputs.gameObject);
		settings.ChanceSliders = Obj("Chances", settings.gameObject).transform;
		for (int t = 0; t < 7; t++)
		{
			var type = Obj("Type" + t, settings.ChanceSliders.gameObject);
			var chance = Add<Slider>(t.ToString(), type);
			chance.maxValue = 100;
			var on = Add<Toggle>("Toggle", type);
			on.isOn = true;
			on.onValueChanged.AddListener(value => chance.interactable = value);
			Obj("tick", type);
		}
	}

	/// <summary>
	/// Sets a private [SerializeField] reference, as the scene file did.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}
}
