using System.Collections.Generic;
using System.Linq;
using System.Text;
using Match3;
using Index = Match3.Index;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Moves, boosters and the board rules: a level of known cells is started from the map through
/// the player's scene builders, and moves are made as the player's "swap" command drags them.
/// </summary>
public class Match3Tests : GameTest
{
	public Match3Tests()
	{
		Start();
	}

	/// <summary>
	/// Colour (i + 2j) % 5 has no match and no move. The changed cells plant the moves a test
	/// makes; one more, in the corner, keeps the board from being mixed after them.
	/// </summary>
	internal static int[,] Board(Dictionary<Index, int> changes, bool spareMove = true)
	{
		var board = new int[9, 9];
		for (int i = 0; i < 9; i++)
			for (int j = 0; j < 9; j++)
				board[i, j] = (i + 2 * j) % 5;
		foreach (var change in changes)
			board[change.Key.i, change.Key.j] = change.Value;
		if (spareMove)
			board[7, 8] = 2;
		return board;
	}

	/// <summary>
	/// Starts level 0 with these cells (i across, j down; -1 none; flags by itr) and jewel types, as
	/// the map and the start panel do, and waits until the board is idle.
	/// </summary>
	internal static GameField Play(int[,] board, string requirements, Dictionary<int, int> flags = null,
		string typesChance = "0:100;1:100;2:100;3:100;4:100")
	{
		var types = new StringBuilder();
		var cellFlags = new StringBuilder();
		for (int k = 0; k < 81; k++)
		{
			var index = new Index(k / 9, k % 9);
			types.Append(k > 0 ? " " : "").Append(board[index.i, index.j] + 1);
			int flag = 0;
			if (flags != null)
				flags.TryGetValue(k, out flag);
			cellFlags.Append(k > 0 ? " " : "").Append(flag);
		}
		LevelManager.inst.LoadFromString(
			"<?xml version=\"1.0\" encoding=\"utf-8\"?><xml version=\"11.01\"><chapters><chapter><level_data>" +
			"<level index=\"0\" typesChance=\"" + typesChance + "\"><field rows=\"9\" cols=\"9\">" +
			"<types>" + types + "</types><flags>" + cellFlags + "</flags><bonuses></bonuses></field>" +
			"<requirements>" + requirements + "</requirements></level>" +
			"<level index=\"1\"><field rows=\"9\" cols=\"9\"/><requirements><requirement stat=\"t_steps\" count=\"20\"/>" +
			"</requirements></level></level_data></chapter></chapters></xml>");
		UIMap.current.StartLevel(0);
		Commands.Settle();
		UnityEngine.Object.FindObjectOfType<UIStartLevelPanel>().OnPlayClick();
		var gf = UnityEngine.Object.FindObjectOfType<GameField>();
		StandIn.Run(1f);
		Idle(gf);
		return gf;
	}

	internal const string Goals = "<requirement stat=\"t_steps\" count=\"20\"/><requirement stat=\"t_score\" count=\"100000\"/>";

	static void Idle(GameField gf)
	{
		for (int n = 0; n < 400 && !gf.m3Logic.isActiveField; n++)
			StandIn.Frame(Commands.Dt);
		Assert.True(gf.m3Logic.isActiveField);
	}

	internal static void Swap(GameField gf, int col1, int row1, int col2, int row2)
	{
		Run(string.Format("swap {0} {1} {2} {3}", col1, row1, col2, row2));
		Idle(gf);
	}

	static Jewel At(GameField gf, int i, int j)
	{
		return gf.jewels[gf.field.IndexToItr(new Index(i, j))];
	}

	static float Stat(string name)
	{
		return GameStatistic.inst.GetStatValue(name);
	}

	static void AssertFull(GameField gf)
	{
		StandIn.Run(1f);
		for (int itr = 0; itr < gf.field.numCells; itr++)
		{
			Assert.NotNull(gf.jewels[itr]);
			Assert.True(gf.field.GetType(itr) >= 0);
			Vector2 at = gf.jewels[itr].transform.localPosition;
			Assert.True((at - gf.IndexToWorldPoint(gf.field.ItrToIndex(itr))).magnitude < 0.01f);
		}
	}

	[Fact]
	public void PlayBoard_MatchClearsScoresRefillsAndCountsStep()
	{
		var gf = Play(Board(new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } }), Goals);
		var matched = new[] { At(gf, 0, 4), At(gf, 1, 4), At(gf, 2, 5) };
		var above = new[] { At(gf, 0, 3), At(gf, 1, 3), At(gf, 2, 3) };
		int leftSteps = global::Level.current.leftSteps;

		Swap(gf, 2, 5, 2, 4);

		Assert.All(matched, jewel => Assert.True(jewel == null));
		Assert.True(Stat("t_score") >= 60);
		Assert.True(Stat("t_matchElem2") >= 3);
		Assert.Equal(1, Stat("t_steps"));
		Assert.Equal(leftSteps - 1, global::Level.current.leftSteps);
		// What stood above fell one cell (unless a cascade took it), and the top was refilled.
		for (int i = 0; i < 3; i++)
			Assert.True(above[i] == null || At(gf, i, 4) == above[i]);
		Assert.Contains(above, jewel => jewel != null);
		AssertFull(gf);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void SwapWithoutMatch_GoesBackAndIsNoStep()
	{
		var gf = Play(Board(new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } }), Goals);
		var left = At(gf, 5, 5);
		var right = At(gf, 6, 5);

		Swap(gf, 5, 5, 6, 5);

		Assert.Same(left, At(gf, 5, 5));
		Assert.Same(right, At(gf, 6, 5));
		Assert.Equal(0, gf.field.GetType(gf.field.IndexToItr(new Index(5, 5))));
		Assert.Equal(0, Stat("t_steps"));
		Assert.Equal(0, Stat("t_score"));
		AssertFull(gf);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Bonuses_FourInRowMakesLineThatFires_BackingTakesDamage()
	{
		int backingItr = 0 * 9 + 4;
		var gf = Play(Board(new Dictionary<Index, int> {
				{ new Index(0, 4), 2 }, { new Index(1, 4), 2 }, { new Index(3, 4), 2 }, { new Index(4, 4), 3 } }),
			Goals, new Dictionary<int, int> { { backingItr, (int)(CellFlag.Backing | CellFlag.Backing2) } });

		// Four in row 4: the moved jewel becomes a vertical line, the backing loses its top layer.
		Swap(gf, 2, 5, 2, 4);

		var line = At(gf, 2, 4);
		Assert.Equal(Jewel.BonusType.VLine, line.bonusType);
		Assert.False(gf.field.IsState(backingItr, CellFlag.Backing2));
		Assert.True(gf.field.IsState(backingItr, CellFlag.Backing));
		Assert.Equal(1, Stat("t_matchUnder2"));

		// The line is matched in row 4 and clears its whole column.
		var column = Enumerable.Range(0, 9).Select(j => At(gf, 2, j)).ToArray();
		Swap(gf, 3, 3, 3, 4);

		Assert.Equal(1, Stat("t_bVLine"));
		Assert.All(column, jewel => Assert.True(jewel == null));
		Assert.Equal(2, Stat("t_steps"));
		AssertFull(gf);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void MoveTypedWhileTheBoardIsBusy_IsMadeOnceItIsIdle()
	{
		var gf = Play(Board(new Dictionary<Index, int> {
			{ new Index(0, 4), 2 }, { new Index(1, 4), 2 }, { new Index(3, 4), 2 }, { new Index(4, 4), 2 } }), Goals);
		Swap(gf, 2, 5, 2, 4);

		// Five in row 4 make a super jewel; fired, it clears a colour and the board falls and
		// refills for a while; the spare move typed next is still made.
		Run("swap 2 4 2 3", "swap 8 7 8 8");

		Assert.Equal(3, Stat("t_steps"));
	}

	[Fact]
	public void Booster_ChosenCrossIsSpentAndClearsRowAndColumn()
	{
		var gf = Play(Board(new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } }), Goals);
		ItemManager.inst.AddItem(ItemManager.ItemType.Cross, 1);
		var cleared = Enumerable.Range(0, 9).Select(i => At(gf, i, 6))
			.Concat(Enumerable.Range(0, 9).Select(j => At(gf, 4, j))).ToArray();

		GameObject.Find("BonusCross").GetComponent<Toggle>().isOn = true;
		Assert.Equal(ItemManager.ItemType.Cross, ItemManager.inst.selectItem);
		StandIn.MousePosition = gf.IndexToGlobalPoint(new Index(4, 6));
		gf.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		gf.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		StandIn.Run(2f);
		Idle(gf);

		Assert.Equal(0, ItemManager.inst.GetCount(ItemManager.ItemType.Cross));
		Assert.Equal(ItemManager.ItemType.None, ItemManager.inst.selectItem);
		Assert.All(cleared, jewel => Assert.True(jewel == null));
		Assert.Equal(0, Stat("t_steps"));
		AssertFull(gf);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Booster_HiddenAndShownAgain_StillShowsItsCount()
	{
		Play(Board(new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } }), Goals);
		var bonus = GameObject.Find("BonusCross");
		bonus.SetActive(false);
		bonus.SetActive(true);

		ItemManager.inst.AddItem(ItemManager.ItemType.Cross, 2);

		Assert.Equal("2", bonus.transform.Find("Count/Text").GetComponent<Text>().text);
	}

	[Fact]
	public void Chain_CellUnderItRefillsObliquely()
	{
		// The chain at (2, 3) stands over the matched cell (2, 4).
		var gf = Play(Board(new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } }), Goals,
			new Dictionary<int, int> { { 2 * 9 + 3, (int)CellFlag.Lock } });

		Swap(gf, 2, 5, 2, 4);

		AssertFull(gf);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Chain_FourMatchBreaksItAndLeavesJewel()
	{
		// Four in row 4 through the chained jewel at (1, 4).
		var gf = Play(Board(new Dictionary<Index, int> {
				{ new Index(0, 4), 2 }, { new Index(1, 4), 2 }, { new Index(3, 4), 2 }, { new Index(4, 4), 3 } }),
			Goals, new Dictionary<int, int> { { 1 * 9 + 4, (int)CellFlag.Lock } });
		var chained = At(gf, 1, 4);

		Swap(gf, 2, 5, 2, 4);

		Assert.Equal(Jewel.BonusType.VLine, At(gf, 2, 4).bonusType);
		Assert.Same(chained, At(gf, 1, 4));
		Assert.False(gf.field.IsState(1 * 9 + 4, CellFlag.Lock));
		AssertFull(gf);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Hint_MovesTheSwapPair()
	{
		var gf = Play(Board(new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } }, false), Goals);
		// Both moves of this board take the jewel at (2, 5): its hint leans toward the other cell.
		var pair = At(gf, 2, 5);
		gf.GetComponent<Match3Hint>().StopHint();

		StandIn.Run(Params.inst.hintTime + 0.1f);

		Vector2 at = pair.transform.localPosition;
		Assert.True((at - gf.IndexToWorldPoint(new Index(2, 5))).magnitude > 0.01f);
	}

	[Fact]
	public void Hint_ShownAgainMidMove_PairEndsOnItsCells()
	{
		var gf = Play(Board(new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } }, false), Goals);
		var hint = gf.GetComponent<Match3Hint>();
		var pair = new List<int> { gf.field.IndexToItr(new Index(2, 5)), gf.field.IndexToItr(new Index(2, 4)) };

		hint.ShowHint(pair);
		StandIn.Run(0.1f);
		hint.ShowHint(pair);
		StandIn.Run(3f);

		Vector2 at = At(gf, 2, 5).transform.localPosition;
		Assert.True((at - gf.IndexToWorldPoint(new Index(2, 5))).magnitude < 0.001f);
	}

	class MixCounter : MonoBehaviour
	{
		public int count;

		void OnMixField()
		{
			count++;
		}
	}

	[Fact]
	public void NoMoveLeft_BoardIsMixed()
	{
		var gf = Play(Board(new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } }), Goals);
		var counter = gf.gameObject.AddComponent<MixCounter>();
		// The board is set to the pattern without moves, then a chain runs out on it.
		var board = Board(new Dictionary<Index, int>(), false);
		for (int itr = 0; itr < gf.field.numCells; itr++)
		{
			var index = gf.field.ItrToIndex(itr);
			gf.RemoveJewel(itr);
			gf.AddJewel(index, board[index.i, index.j]);
		}
		Assert.Null(gf.m3Logic.SearchMatch());
		gf.m3Logic.AddAction(new TimeJewelAction(null, 0f));
		Idle(gf);

		Assert.Equal(1, counter.count);
		Assert.NotNull(gf.m3Logic.SearchMatch());
		AssertFull(gf);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void Bot_PlaysLevelToItsEnd()
	{
		var gf = Play(Board(new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } }),
			"<requirement stat=\"t_steps\" count=\"3\"/><requirement stat=\"t_score\" count=\"100000\"/>");
		// The bot reports to the editor's game panel.
		var edit = new GameObject("EditGame").AddComponent<UIEditGame>();
		edit.botText = edit.gameObject.AddComponent<Text>();
		int steps = 0;
		gf.m3Logic.OnStepEvent += () => steps++;

		gf.GetComponent<Match3Bot>().enabled = true;
		for (int n = 0; n < 1200 && !edit.botText.text.Contains("Game count: 1"); n++)
			StandIn.Frame(Commands.Dt);

		Assert.Equal(3, steps);
		Assert.Contains("lose: 1", edit.botText.text);
		Assert.Empty(StandIn.Exceptions);
	}
}
