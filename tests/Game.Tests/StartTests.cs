/*
 * Tests the way into play. After Start the map shows the save's coins, gems and lives, and
 * StartLevel either loads the Game scene or stops on a panel. Save state is set through GameSave
 * before Restart, so the map is built from it. Shown finds panels among all objects, active or
 * not.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game starts from Preloader to the map, and a level is chosen and started,
/// through the player's scene builders.
/// </summary>
public class StartTests : GameTest
{
	public StartTests()
	{
		Start();
	}

	static string TextOf(string name)
	{
		var go = GameObject.Find(name);
		Assert.NotNull(go);
		// Finds the object by name and reads its Text; the test fails if no such object is found.
		return go.GetComponent<Text>().text;
	}

	static bool Shown(string name)
	{
		// Checks activeSelf rather than activeInHierarchy, so a panel under a hidden parent still
		// counts as shown.
		return StandIn.AllObjects.Any(go => go.name == name && go.GetComponent<UIBasePanel>() != null && go.activeSelf);
	}

	static void StartLevel(int level)
	{
		UIMap.current.StartLevel(level);
		Commands.Settle();
	}

	[Fact]
	public void StartGame_PreloaderLoadsMapShowingMoneyGemsLives()
	{
		Assert.Equal("Map", SceneManager.GetActiveScene().name);
		Assert.NotNull(UIMap.current);
		Assert.Equal(GameData.inst.startMoney, GameSave.inst.numMoney);
		Assert.Equal(GameData.inst.startPrem, GameSave.inst.numPrem);
		Assert.Equal(GameData.inst.startMoney.ToString(), TextOf("Money"));
		Assert.Equal(GameData.inst.startPrem.ToString(), TextOf("Gems"));
		// Lives show as current over maximum.
		Assert.Equal("5/5", TextOf("Lives"));
	}

	/// <summary>
	/// A tap on the comic, then half a second of frames: the highest time scale seen.
	/// </summary>
	static float TapComic(UIComics comics)
	{
		comics.OnTap();
		float top = Time.timeScale;
		// Keeps the largest timeScale over ten frames, since the tap speeds the comic up until the
		// next slide.
		for (int i = 0; i < 10; i++, top = Mathf.Max(top, Time.timeScale))
			StandIn.Frame(Commands.Dt);
		return top;
	}

	[Fact]
	public void Comic_EachTapSpeedsOnToTheNextSlide()
	{
		Restart(false);
		SceneManager.LoadScene("Preloader");
		var menu = UnityEngine.Object.FindObjectOfType<UIMainMenu>();
		// Two short slides keep the comic brief. After each tap's speed-up, the time scale is back
		// to 1.
		menu.Comics.sliders = new[] { 0.5f, 1f };
		menu.OnPlayClick();

		Assert.True(TapComic(menu.Comics) > 1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(TapComic(menu.Comics) > 1f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void StartLevel_LoadsGameWithSelectedLevel()
	{
		StartLevel(0);

		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.True(Shown("StartLevelPanel"));
		UnityEngine.Object.FindObjectOfType<UIStartLevelPanel>().OnPlayClick();
		StandIn.Run(2f);

		Assert.Equal(0, global::Level.current.index);
		var stepsGoal = LevelManager.inst.selectLevelData.requirements.First(r => r.stat == "t_steps");
		Assert.Equal("t_steps", global::Level.current.mainReq.statName);
		// Steps left start at the selected level's t_steps count, every cell holds a jewel, and
		// this start counts as the first try.
		Assert.Equal(stepsGoal.count, global::Level.current.leftSteps);
		var board = UnityEngine.Object.FindObjectOfType<GameField>();
		Assert.All(Enumerable.Range(0, board.field.numCells), itr => Assert.NotNull(board.jewels[itr]));
		Assert.Equal(1, GameSave.inst.root.levelStat.tryCount);
	}

	[Fact]
	public void MapMarkerOfTheCurrentLevel_SelectsIt()
	{
		// currentLevel 2 belongs to the third map marker, which is why UIMapLevel#3 is tapped.
		GameSave.inst.currentLevel = 2;
		Restart();

		Run("tap UIMapLevel#3.OnClick");

		Assert.Equal(2, LevelManager.inst.selectLevel);
	}

	[Fact]
	public void StartLevel_WithoutLives_ShowsNoMoreLivesPanel()
	{
		for (int i = 0; i < GameSave.inst.maxNumLife; i++)
			GameSave.inst.RobLife();

		StartLevel(0);

		Assert.Equal("Map", SceneManager.GetActiveScene().name);
		Assert.True(Shown("NoMoreLivesPanel"));
	}

	[Fact]
	public void Missions_AReplayedLevelHandsNoLevelOn_TheNextBarTakesTheNextOne()
	{
		// Level 0 is won twice and level 1 once. The replay of level 0 hands no new level on, so
		// the bars read 4, 5 and 3.
		GameSave.inst.SetResultLevel(0, 1);
		GameSave.inst.SetResultLevel(0, 1);
		GameSave.inst.SetResultLevel(1, 1);
		Restart();
		Assert.Equal(new[] { "4", "5", "3" }, new[] { "Bar1", "Bar2", "Bar3" }.Select(bar => GameObject.Find(bar).GetComponentInChildren<MissionItem>().level.text));
	}

	[Fact]
	public void StartLevel_LastLevelStartsFromMapAndWinPanel_OnceWonNoMoreLevelsPanel()
	{
		// On the last level, Next stays on it while the level is unwon. Once it has a result, both
		// Next and the map's StartLevel show NoMoreLevelsPanel instead.
		int last = LevelManager.inst.GetLevelsCount(0) - 1;
		GameSave.inst.currentLevel = last;
		UIMap.current.StartLevel();
		Commands.Settle();
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		GameUI.current.SummaryPanel.OnNextLevelClick();
		Commands.Settle();
		Assert.Equal(last, LevelManager.inst.selectLevel);
		Assert.False(Shown("NoMoreLevelsPanel"));

		GameSave.inst.SetResultLevel(last, 1);
		GameUI.current.SummaryPanel.OnNextLevelClick();
		Commands.Settle();
		Assert.True(Shown("NoMoreLevelsPanel"));
		LoadingMenager.inst.Load("Map");
		Commands.Settle();
		UIMap.current.StartLevel();
		Commands.Settle();
		Assert.Equal("Map", SceneManager.GetActiveScene().name);
		Assert.True(Shown("NoMoreLevelsPanel"));
	}
}
