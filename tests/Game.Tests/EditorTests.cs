/*
 * Drives the level editor, the Facebook friends panels and the map's gift and gold through Run's
 * typed commands. It then checks what the game kept or sent: level data and levels.xml,
 * FB.TestSent requests, lives and coins. Each test gets its own server folder and boots the scenes
 * itself, so setup such as saved friend data or a test sign-in can come first. Most tests end by
 * requiring StandIn.Exceptions to be empty, so an exception recorded during the frames fails them
 * even when every other check passes.
 */
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The level editor, friends and the map's gift and gold, through the player's scene
/// builders and typed commands.
/// </summary>
public class EditorTests : GameTest
{
	public EditorTests()
	{
		server = NewFolder("server");
		Start(false);
	}

	/// <summary>
	/// The play scene and the editor scene are both read through the first GameField found, so this
	/// one helper checks both the played board and the edited one.
	/// </summary>
	static GameField Board()
	{
		return UnityEngine.Object.FindObjectOfType<GameField>();
	}

	/// <summary>
	/// From a level to the editor (its overlay's EditCurLevel).
	/// </summary>
	static void OpenEditor()
	{
		Scenes.Boot();
		Run("tap UIMap.StartLevel 0");
		Run("tap UIEditGame.EditCurLevel");
		Assert.Equal("EditorScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Editor_EditsSavesAndTheBotPlaysTheLevel()
	{
		OpenEditor();
		// Item #2 gives selectLevel 1, so items are numbered from one and levels from zero;
		// picking #1 afterwards makes level 0 the one edited.
		Run("tap UILevelPanel.SetActive True", "tap UILevelNumItem#2.OnClick");
		Assert.Equal(1, LevelManager.inst.selectLevel);
		Run("tap UILevelPanel.SetActive True", "tap UILevelNumItem#1.OnClick");
		Run("tap UIEditStepsPanel.SetActive True", "tap UIEditStepsPanel.OnClickPlusBtn", "type UIEditStepItem#1.Step 3", "tap UIEditStepsPanel.SetActive False");
		Run("tap EditorField.OnSelectJewel 3");
		Run("touch GameField 0 0");
		Run("touch GameField 12 3");
		Run("tap EditorField.OnSelectFlag 32");
		// The asserts below read the cells touched at (1,0) and (4,4) as positions 9 and 40 of the
		// saved space-separated lists, which fits nine cells a column.
		Run("touch GameField 1 0");
		Run("tap EditorField.OnSelectJewel 20");
		Run("touch GameField 4 4");
		Run("type UISettingLevelPanel.t_steps 15");
		Run("tap EditorField.Save");

		var level = LevelManager.inst.selectLevelData;
		Assert.StartsWith("4 ", level.field.types);
		Assert.Equal("32", level.field.flags.Split(' ')[9]);
		Assert.Equal("2", level.field.bonuses.Split(' ')[40]);
		Assert.Equal(15, level.requirements.First(r => r.stat == "t_steps").count);
		Assert.Equal(3, level.steps.Single().step);
		Assert.Contains("<requirement stat=\"t_steps\" count=\"15\" />", File.ReadAllText(Path.Combine(data, "levels.xml")));

		Run("tap EditorField.PlayGame");
		Run("tap UIStartLevelPanel.OnPlayClick");
		Assert.Equal(3, Board().jewels[0].type);
		Run("tap UIEditGame.ToggleBot True");
		// Turning the bot on must spend at least one of the 15 steps set in the editor.
		Assert.True(global::Level.current.leftSteps < 15);

		Run("tap UIEditGame.EditCurLevel");
		Assert.Equal(3, Board().field.GetType(0));
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Editor_StepsClosedWithAnEmptyFieldKeepTheOtherRows()
	{
		OpenEditor();
		Run("tap UIEditStepsPanel.SetActive True", "tap UIEditStepsPanel.OnClickPlusBtn", "type UIEditStepItem#1.Step 3");
		Run("tap UIEditStepsPanel.OnClickPlusBtn", "type UIEditStepItem#2.Step 5", "type UIEditStepItem#1.End", "tap UIEditStepsPanel.SetActive False");
		Run("tap EditorField.Save");

		// The first row is left with an empty field, and the save keeps only the second row's 5.
		Assert.Equal(5, LevelManager.inst.selectLevelData.steps.Single().step);
	}

	[Fact]
	public void Friends_ListedWithLevelsLifeSentAndTakenInviteAndShare()
	{
		const string save = "data={\"data\":[{\"key\":\"currentLevel\",\"data\":3},{\"key\":\"beauty_points\",\"data\":0}]}";
		Write("game-server.example/app/save.php?id=f1", save);
		Write("game-server.example/app/save.php?id=f2", save);
		// Signed in before boot, with f1 and f2 as friends and one request from f1 waiting; both
		// friends share the save above, so each row shows level 3.
		FB.TestSignIn("u1", "Ann", "Lee", ("f1", "Bob", "Ray"), ("f2", "Cid", "Fox"));
		FB.TestAddRequest("r1", "f1");
		Scenes.Boot();
		Run("tap UIFacebookPanel.Show");
		Run("tap UIFacebookPanel.OnClickConnectBtn");

		Run("tap UIFacebookFriendsPanel.Show");
		var rows = UIMap.current.uIFacebookFriendsPanel.content.GetComponentsInChildren<UIFriendsItem>();
		Assert.Equal(new[] { "Bob Ray Level 3", "Cid Fox Level 3" }, rows.Select(r => r.username.text + " " + r.level.text));
		Run("tap UIFriendsItem.OnClickLive");
		Assert.Contains("AppRequest f1 LiveSend", FB.TestSent);
		Assert.False(rows[0].live.activeSelf);
		Run("tap UIFacebookFriendsPanel.OnClickFriendsButton");
		Assert.Contains(FB.TestSent, s => s.StartsWith("AppInvite "));

		// A life is taken first so that taking f1's life shows: numLife becomes 5 and
		// SocialManager's lives list is emptied.
		GameSave.inst.RobLife();
		Run("tap UIFacebookFriendsLives.Show");
		Run("tap UIFriendsLive.OnClickLive");
		Assert.Equal(5, GameSave.inst.numLife);
		Assert.Empty(SocialManager.inst.Lives);

		Run("tap UIMap.StartLevel 0");
		UnityEngine.Object.FindObjectOfType<UISammaryPanel>().PostToFeed();
		StandIn.Run(0.5f);
		Assert.Contains(FB.TestSent, s => s.StartsWith("ShareLink "));
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Friends_SignInTappedTwiceFinishesOnce()
	{
		Scenes.Boot();
		FB.TestSignIn("u1", "Ann", "Lee");
		var login = new GameObject("Login").AddComponent<FacebookOpenController>();
		int finished = 0;
		login.onLoginAction.AddListener(() => finished++);

		// Two clicks in the same frame, then a second of frames: the login listener must still run
		// only once.
		login.Click();
		login.Click();
		StandIn.Run(1f);

		Assert.Equal(1, finished);
	}

	[Fact]
	public void MapExtras_GiftOpensOnceAndGoldPaysTappedOrLeft()
	{
		Scenes.Boot();
		int money = GameSave.inst.numMoney;
		var surprise = GameObject.Find("GiftSurprise");
		int opened = 0;
		UnityEngine.Events.UnityAction count = () => opened++;
		// The counter is removed in finally so it does not stay on GameEvents.OnOpenMapGift after
		// this test, even when a touch throws.
		GameEvents.OnOpenMapGift.AddListener(count);
		try
		{
			Run("touch Gift");
			Run("touch Gift");
		}
		finally
		{
			GameEvents.OnOpenMapGift.RemoveListener(count);
		}
		Assert.Equal(1, opened);
		Assert.True(surprise.GetComponent<Collider2D>().enabled);

		Run("touch Gold1");
		Assert.Null(GameObject.Find("GiftPlace"));
		// Gold1 pays one goldCost when touched; the other gold, left alone, pays the second within
		// three more seconds.
		Assert.Equal(money + GameData.inst.goldCost, GameSave.inst.numMoney);
		Run("wait 3");
		Assert.Equal(money + 2 * GameData.inst.goldCost, GameSave.inst.numMoney);
		Assert.Empty(StandIn.Exceptions);
	}
}
