using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The goals of a level count down, and the level ends won, out of steps or quit. The
/// shipped level 0 (fixed board) is played with its goals set by the test; "swap 4 4 4 5" is
/// its first move.
/// </summary>
public class LevelEndTests : GameTest
{
	void Play(int steps, int score)
	{
		Start();
		LevelManager.inst.LoadFromString(File.ReadAllText(Path.Combine(StandIn.ResourcesFolder, "levels.xml"))
			.Replace("\"t_steps\" count=\"20\"", "\"t_steps\" count=\"" + steps + "\"")
			.Replace("\"t_score\" count=\"600\"", "\"t_score\" count=\"" + score + "\""));
		Run("tap UIMap.StartLevel 0", "tap UIStartLevelPanel.OnPlayClick");
	}

	static string Hud(string goal)
	{
		return GameUI.current.MainPanel.GetComponentsInChildren<Text>(true).First(t => t.transform.parent.name == goal).text;
	}

	static GameUI Ui { get { return GameUI.current; } }

	// Cascades take their time; frames run until the level shows what the test waits for.
	static void Until(Func<bool> done)
	{
		for (int n = 0; n < 400 && !done(); n++)
			StandIn.Frame(Commands.Dt);
		Assert.True(done());
	}

	// A move found on the board once it is idle (after the first, the refill is random).
	static void AnyMove()
	{
		var gf = UnityEngine.Object.FindObjectOfType<GameField>();
		Until(() => gf.m3Logic.isActiveField);
		var move = gf.m3Logic.SearchMatch();
		Match3.Index from = gf.field.ItrToIndex(move.checkItr), to = gf.field.ItrToIndex(move.pairItr);
		Run(string.Format("swap {0} {1} {2} {3}", from.i, from.j, to.i, to.j));
	}

	[Fact]
	public void Win_GoalsCountDown_ScoreSaved_CoinsAndRewardsPaid_NextLevelOpen()
	{
		Play(20, 60);
		Assert.Equal("60", Hud("Goal1"));
		Assert.Equal("20", Hud("Moves"));
		int money = GameSave.inst.numMoney;

		Run("swap 4 4 4 5");
		Until(() => Ui.SummaryPanel.winPanel.visible);

		Assert.Equal("0", Hud("Goal1"));
		Assert.Equal("19", Hud("Moves"));
		// 19 steps left are worth 500 each; the score is kept as the level's result.
		int score = (int)GameStatistic.inst.GetStatValue("t_score");
		Assert.True(score >= 60 + 19 * 500);
		Assert.Equal(score, GameSave.inst.root.result[0].score);
		// Level 0 pays 50 coins and 30 for 10 or more steps left; its reward is a bomb.
		Assert.Equal(money + 80, GameSave.inst.numMoney);
		Assert.Equal(1, ItemManager.inst.GetCount(ItemManager.ItemType.Bomb1));
		Assert.Equal(5, GameSave.inst.numLife);
		Assert.Equal(1, GameSave.inst.currentLevel);

		Run("tap UISammaryPanel.OnNextClick", "tap UIMap.StartLevel");
		Assert.Equal(1, LevelManager.inst.selectLevel);
	}

	[Fact]
	public void TaskBar_ShownAgain_RebuildsItsTasksFromTheTemplate()
	{
		Play(20, 60);
		var bar = new GameObject("TaskBar");
		var template = new GameObject("Task").AddComponent<UITaskItem>();
		template.transform.SetParent(bar.transform, false);
		template.icon = template.gameObject.AddComponent<Image>();
		template.num = new GameObject("Num").AddComponent<Text>();
		template.num.transform.SetParent(template.transform, false);
		bar.AddComponent<UITaskBar>();
		StandIn.Frame(Commands.Dt);

		bar.SetActive(false);
		bar.SetActive(true);
		StandIn.Frame(Commands.Dt);
		Assert.Equal(new[] { "60" }, bar.GetComponentsInChildren<UITaskItem>().Select(t => t.num.text));
	}

	[Fact]
	public void GoalBoundBeforeItShows_OnceHiddenNoLongerFollowsItsCount()
	{
		Play(20, 100000);
		// Level 0 leaves the second slot free: it is bound while hidden, as a goal is while the
		// HUD waits behind a panel that is still hiding.
		var goal = Ui.MainPanel.transform.Find("Goals/Goal2").GetComponent<UIRequirement>();
		goal.requirement = global::Level.current.mainReq;
		goal.gameObject.SetActive(true);
		StandIn.Frame(Commands.Dt);
		goal.gameObject.SetActive(false);

		Run("swap 4 4 4 5");

		Assert.Equal("19", Hud("Moves"));
		Assert.Equal("20", Hud("Goal2"));
	}

	[Fact]
	public void OutOfSteps_TooFewGemsOpensGemShop_BuyingAddsStepsForGems()
	{
		Play(1, 100000);
		Run("swap 4 4 4 5");
		Until(() => Ui.OutStepsPanel.visible);
		GameSave.inst.numPrem = GameData.inst.priceStepsItem - 1;

		Run("tap UIOutStepsPanel.OnBuyStepsClick");

		Assert.True(UICrystalPanel.current.visible);
		Assert.Equal(GameData.inst.priceStepsItem - 1, GameSave.inst.numPrem);
		Assert.Equal(0, global::Level.current.leftSteps);

		// Gems bought in the shop; closed, it gives the offer back: steps bought, play goes on.
		GameSave.inst.numPrem = 40;
		Run("tap UICrystalPanel.Hide");
		Assert.True(Ui.OutStepsPanel.visible);
		Run("tap UIOutStepsPanel.OnBuyStepsClick");

		Assert.False(Ui.OutStepsPanel.visible);
		Assert.Equal(40 - GameData.inst.priceStepsItem, GameSave.inst.numPrem);
		Assert.Equal(Params.inst.stepsAddOfBuy, global::Level.current.leftSteps);
		AnyMove();
		Assert.Equal(Params.inst.stepsAddOfBuy - 1, global::Level.current.leftSteps);
		Assert.False(Ui.SummaryPanel.losePanel.visible);
	}

	[Fact]
	public void PauseQuitBeforeAnyMove_KeepsTheLife()
	{
		Play(20, 600);
		Run("tap GameUI.OnClickPausa", "tap UIPausePanel.OnClickExitBtn");
		Assert.Equal("Map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(5, GameSave.inst.numLife);
	}

	[Fact]
	public void PauseQuitWithConfirm_AndDecliningSteps_LoseTheLevelAndItsLife()
	{
		Play(2, 100000);
		Run("swap 4 4 4 5", "tap GameUI.OnClickPausa", "tap UIPausePanel.OnClickExitBtn");
		Assert.True(Ui.LosLifePanel.visible);

		Run("tap UILoseLifePanel.OnOkClick");

		Assert.True(Ui.SummaryPanel.losePanel.visible);
		Assert.Equal(1, GameSave.inst.root.levelStat.quitCount);
		Assert.Equal(4, GameSave.inst.numLife);

		Run("tap UISammaryPanel.OnReplayClick", "tap UIStartLevelPanel.OnPlayClick", "swap 4 4 4 5");
		AnyMove();
		Until(() => Ui.OutStepsPanel.visible);

		Run("tap UIOutStepsPanel.OnClickClose");

		Assert.True(Ui.SummaryPanel.losePanel.visible);
		Assert.False(Ui.SummaryPanel.winPanel.visible);
		Assert.Equal(3, GameSave.inst.numLife);
		Assert.Equal(GameData.inst.startPrem, GameSave.inst.numPrem);
	}
}
