/*
 * Drives the map scene with Run taps and reads the outcome from ScreenText lines; Texts and Shown
 * filter their "text Canvas/..." and "panel Canvas/...: shown" entries. Each test begins from a
 * fresh game through the constructor's Start. Restart reloads the game, so a check made after it
 * shows what the save kept. Gem checks first read a baseline from GameSave.inst, so they hold for
 * any start values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// On the map: quests and missions, achievements, the tutorial and dialog
/// texts, the settings with the language and the player's name; each kept over a restart.
/// </summary>
public class QuestTests : GameTest
{
	/// <summary>
	/// Every test begins from its own fresh start, so no test relies on taps made by another.
	/// </summary>
	public QuestTests()
	{
		Start();
	}

	static void Tap(string command)
	{
		// The argument names the component, its index where there are several, and the method, as
		// in "UIQuestPanelItem#2.ClickRun".
		Run("tap " + command);
	}

	static string[] Texts(string path)
	{
		// Keeps the lines whose path starts with Canvas/ plus the given path and returns what
		// follows the first ": " on each. For "text Canvas/QuestPanel/Name: Buy a bowl" that is
		// "Buy a bowl". Because this is a prefix match, a path ending in "/" gathers every text
		// beneath it, in screen order.
		return ScreenText.Lines().Where(l => l.StartsWith("text Canvas/" + path)).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
	}

	static bool Shown(string name)
	{
		// Needs an exact line, so a panel listed in any other state counts as not shown.
		return ScreenText.Lines().Contains("panel Canvas/" + name + ": shown");
	}

	[Fact]
	public void Quests_ListedByState_RunOpensTalkOrStep_TakePaysOnce_MissionStartsLevel()
	{
		Tap("UIQuestPanel.Show");
		// Before anything is bought, the two active quests are listed in this order.
		Assert.Equal(new[] { "Buy a bowl", "Decorate the town" }, Texts("QuestPanel/Content/QuestItem(Clone)/Name"));
		// Running the first item opens its talk text. Running the second, after the list is
		// reopened, starts a tutorial step instead.
		Tap("UIQuestPanelItem.ClickRun");
		Assert.Equal(new[] { "I need a bowl to eat from!" }, Texts("TalkingPanel/Text"));
		Tap("UIQuestPanel.Show");
		Tap("UIQuestPanelItem#2.ClickRun");
		Assert.True(Shown("Tutor_shop_open"));

		// Decor bought in the shop completes the town quest; the list shows it after the map reloads.
		Tap("UIMapShop.Show");
		Tap("UIShopItem.OnClick");
		Tap("UIMapShop.OnBuyClick");
		// The quest list shows the finished town quest only after this reload. The gem baseline is
		// read afterwards, so only the reward is counted.
		Restart();
		int gems = GameSave.inst.numPrem;
		Tap("UIQuestPanel.Show");
		Assert.Equal(new[] { "Decorate the town", "Buy a bowl" }, Texts("QuestPanel/Content/QuestItem(Clone)/Name"));
		Assert.Equal(new[] { "Take" }, Texts("QuestPanel/Content/QuestItem(Clone)/Take/Text"));
		// Taking the reward removes the item from the list and adds 3 gems.
		Tap("UIQuestPanelItem.ClickTake");
		Assert.Equal(new[] { "Buy a bowl" }, Texts("QuestPanel/Content/QuestItem(Clone)/Name"));
		Assert.Equal(gems + 3, GameSave.inst.numPrem);
		// Each refresh lists the waiting quests anew.
		Assert.Equal(new[] { "Mat" }, QuestManager.inst.waited.Select(q => q.name));

		// Only the first three mission labels are checked. The second mission starts selectLevel
		// 1, one less than its label "2".
		Assert.Equal(new[] { "1", "2", "3" }, Texts("Missions/").Take(3));
		Tap("MissionItem#2.StartLevel");
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal(1, LevelManager.inst.selectLevel);
	}

	[Fact]
	public void Achievement_FinishedLevelPaysGemsAndMovesOn_KeptInSave()
	{
		// Sending 250 for SpendCoins carries the fourth achievement past its first goal of 200, so
		// it alone offers Take.
		GameStatistic.SendVar(StatID.SpendCoins, 250);
		int gems = GameSave.inst.numPrem;
		Tap("UIAchievementsPanel.Show");
		Assert.Equal(new[] { "0/500", "0/1", "0/2", "250/200" }, Texts("AchievementsPanel/Content/Achievement(Clone)/curText"));
		Assert.Equal(new[] { "Take" }, Texts("AchievementsPanel/Content/Achievement(Clone)/PickUp/Text"));

		// The pick-up pays 5 gems and moves that achievement on to its next goal of 1000, leaving
		// no Take anywhere.
		Tap("UIAchievementItem#4.ButtonClickPickUp");
		Assert.Equal(gems + 5, GameSave.inst.numPrem);
		Assert.Equal("250/1000", Texts("AchievementsPanel/Content/Achievement(Clone)/curText")[3]);
		Assert.Empty(Texts("AchievementsPanel/Content/Achievement(Clone)/PickUp/Text"));

		Restart();
		// After the restart, curLevel 1 on the fourth item and the unchanged gem total show that
		// both were saved.
		Assert.Equal(1, AchievementsManager.inst.GetItems()[3].curLevel);
		Assert.Equal(gems + 5, GameSave.inst.numPrem);
	}

	[Fact]
	public void Tutorial_StepShowsOnItsEvent_ClosesAfterItsDelay_IsRemembered_DialogFromTerms()
	{
		Assert.True(Shown("Tutor_map_hello"));
		Assert.Equal(new[] { "Hi, ! Tap a level on the map to play." }, Texts("Tutor_map_hello/Text"));
		// The pet dialog picks one of two lines, so only membership is checked.
		Assert.Contains(Texts("PetDialog")[0], new[] { "Hello, !", "Let's play, !" });

		// A full second passes first, since a step ignores CloseStep before then.
		StandIn.Run(1f);
		Tap("UITutorialStep.CloseStep");
		Assert.False(Shown("Tutor_map_hello"));

		// A step taps closed only after its first second.
		TutorialMan.inst.ShowStepById("shop_open");
		// At 0.6 seconds this tap leaves the step open. The following tap closes it and puts
		// shop_select in its place.
		StandIn.Run(0.6f);
		Tap("UITutorialStep.CloseStep");
		Assert.True(Shown("Tutor_shop_open"));
		Tap("UITutorialStep.CloseStep");
		Assert.False(Shown("Tutor_shop_open"));
		Assert.True(Shown("Tutor_shop_select"));

		// The closed hello step stays closed after a restart, so the steps already seen are saved.
		Restart();
		Assert.False(Shown("Tutor_map_hello"));

		// The clouds that cover a scene load carry a dialog line.
		UIMap.current.StartLevel(0);
		// One frame after the level starts is enough for the clouds' Hint text to be set.
		StandIn.Frame(Commands.Dt);
		Assert.Contains(Texts("Clouds/Hint")[0], new[] { "Hello, !", "Let's play, !" });
	}

	[Fact]
	public void Tutorial_StepStartedOverAShownOne_HidesIt()
	{
		Assert.True(Shown("Tutor_map_hello"));
		// Running the second quest starts shop_open while map_hello is still up.
		Tap("UIQuestPanel.Show");
		Tap("UIQuestPanelItem#2.ClickRun");
		Assert.True(Shown("Tutor_shop_open"));
		Assert.False(Shown("Tutor_map_hello"));
	}

	[Fact]
	public void Tutorial_GameStep_HintsItsHintCells()
	{
		UIMap.current.StartLevel(1);
		Commands.Settle();
		// The step is fetched once the Game scene has settled. Its hint and drag cells are set
		// before Play, so they apply when it starts.
		var step = StandIn.AllObjects.First(go => go.name == "Tutor_game_color").GetComponent<UITutorialGameStep>();
		step.hintIters = new System.Collections.Generic.List<int> { 40 };
		step.canTouchDragIters = new System.Collections.Generic.List<int> { 0, 1 };
		UnityEngine.Object.FindObjectOfType<UIStartLevelPanel>().OnPlayClick();
		// Frames run until the step shows, for at most 40 of them. Then 0.2 seconds give the
		// hinted jewel time to grow.
		for (int i = 0; i < 40 && !Shown("Tutor_game_color"); i++)
			StandIn.Frame(Commands.Dt);
		StandIn.Run(0.2f);

		Assert.True(Shown("Tutor_game_color"));
		// A scale above 1.05 on the jewel at cell 40 is how the hint is seen.
		Assert.True(UnityEngine.Object.FindObjectOfType<GameField>().GetJewel(40).transform.localScale.x > 1.05f);
	}

	[Fact]
	public void Settings_SoundMusicNameAndLanguage_SetAndKept()
	{
		Tap("UIMap.OpenSettings");
		// A "type" command sets the named control's value, and Run reports whether it was carried
		// out.
		Assert.True(Commands.Run("type UISettingsPanel.soundSlider 0.25"));
		Assert.True(Commands.Run("type UISettingsPanel.musicSlider 0"));
		float sfx;
		GameSave.inst.audioMixer.GetFloat("sfx", out sfx);
		// A sound slider at 0.25 puts -40 on the mixer's sfx parameter.
		Assert.Equal(-40f, sfx);

		Tap("UISettingsPanel.OnClickChangeName");
		// An empty name leaves the name panel open. A non-empty one closes it and returns to
		// settings.
		Assert.True(Commands.Run("type UIEnterNamePanel.input"));
		Assert.True(Shown("EnterNamePanel"));
		Assert.True(Commands.Run("type UIEnterNamePanel.input Bob"));
		Assert.False(Shown("EnterNamePanel"));
		Assert.True(Shown("SettingsPanel"));

		Tap("UISettingsPanel.OnClickLanguage");
		// Choosing the second language toggle changes the quest names to that language.
		Tap("UISelectLanguage#2.OnValueChanged true");
		Tap("UILanguagePanel.Hide");
		Tap("UIQuestPanel.Show");
		Assert.Equal("Купи миску", Texts("QuestPanel/Content/QuestItem(Clone)/Name")[0]);

		Restart();
		// After a restart, the hello step shows the typed name in the chosen language, and the
		// sliders still read 0.25 and 0.
		Assert.Equal(new[] { "Привет, Bob! Нажми на уровень на карте, чтобы играть." }, Texts("Tutor_map_hello/Text"));
		Tap("UIMap.OpenSettings");
		Assert.Equal(0.25f, Map<UISettingsPanel>().soundSlider.value);
		Assert.Equal(0f, Map<UISettingsPanel>().musicSlider.value);
	}

	static T Map<T>() where T : Component
	{
		// Returns the first loaded component of type T. Here it is used for the settings panel
		// once it is open.
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
