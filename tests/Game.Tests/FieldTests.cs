using System.Collections.Generic;
using Match3;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Obstacle layers kept as CellFlag bits in a Match3.Field cell, as the levels file stores them.
	public class FieldTests
	{
		static Field OneCell(string storedFlags)
		{
			var field = new Field();
			field.Init(1, 1);
			// As GameField.LoadLevel reads a cell of the levels file.
			field.GetCell(0).flag = (CellFlag)int.Parse(storedFlags);
			field.SetType(0, 2);
			return field;
		}

		[Fact]
		public void LayeredBrickPeelsOneLayerAtATime()
		{
			// Brick3 stacks Brick and Brick2 under it.
			var field = OneCell(((int)(CellFlag.Brick | CellFlag.Brick2 | CellFlag.Brick3)).ToString());

			field.RemoveState(0, CellFlag.Brick3);
			Assert.True(field.IsState(0, CellFlag.Brick2));
			Assert.False(field.IsValidCell(0));
			field.RemoveState(0, CellFlag.Brick2);
			Assert.True(field.IsBrickTile(0));
			field.RemoveState(0, CellFlag.Brick);
			Assert.True(field.IsValidCell(0));
			Assert.False(field.IsHaveState(0));
		}

		[Fact]
		public void GiftCoversTheJewelUntilItsLastLayerGoes()
		{
			var field = OneCell(((int)(CellFlag.Gift | CellFlag.Gift2)).ToString());

			field.RemoveState(0, CellFlag.Gift2);
			Assert.False(field.CanMatchCell(0));
			Assert.Empty(field.GetIndexesByType(2));
			field.RemoveState(0, CellFlag.Gift);
			Assert.True(field.CanMatchCell(0));
			Assert.Equal(new[] { 0 }, field.GetIndexesByType(2));
		}
	}

	// Obstacles, fill and layout of a started level, on the boards of Match3Tests.
	public class BoardFieldTests : GameTest
	{
		public BoardFieldTests()
		{
			Start();
		}

		static int Itr(int i, int j)
		{
			return i * 9 + j;
		}

		[Fact]
		public void Syrup_SpreadsFromTheCellWithAFreeNeighbour()
		{
			// Syrup at (1, 7) and around it at (0, 7), (2, 7) and (1, 6), walled in by blank cells
			// but for (1, 8) under (1, 7).
			var changes = new Dictionary<Index, int> { { new Index(0, 4), 2 }, { new Index(1, 4), 2 } };
			var flags = new Dictionary<int, int>();
			var blanks = new[] { new Index(0, 6), new Index(0, 8), new Index(3, 7), new Index(2, 6), new Index(2, 8), new Index(1, 5) };
			foreach (var blank in blanks)
			{
				changes[blank] = -1;
				flags[Itr(blank.i, blank.j)] = (int)CellFlag.Blank;
			}
			foreach (var syrup in new[] { Itr(1, 7), Itr(0, 7), Itr(2, 7), Itr(1, 6) })
				flags[syrup] = (int)CellFlag.Syrup;
			var gf = Match3Tests.Play(Match3Tests.Board(changes), Match3Tests.Goals, flags);

			// Syrup spreads after every second move.
			Match3Tests.Swap(gf, 2, 5, 2, 4);
			Match3Tests.Swap(gf, 8, 7, 8, 8);

			Assert.True(gf.field.IsState(Itr(1, 8), CellFlag.Syrup));
		}

		[Fact]
		public void TwoJewelTypes_NotFillCellStaysEmpty()
		{
			var board = new int[9, 9];
			for (int k = 0; k < 81; k++)
				board[k / 9, k % 9] = -1;
			var gf = Match3Tests.Play(board, Match3Tests.Goals,
				new Dictionary<int, int> { { Itr(4, 0), (int)CellFlag.NotFill } }, "0:100;1:100");

			Assert.True(gf.jewels[Itr(4, 0)] == null);
			Assert.Equal(-1, gf.field.GetType(Itr(4, 0)));
			Assert.True(gf.jewels[Itr(4, 1)] != null);
		}

		[Fact]
		public void BlankOuterColumn_TrimmedUpToTheNextNonBlankCell()
		{
			// Column 0 is blank, column 1 blank but for its top cell: only column 0 is trimmed, and
			// once the board has grown in, columns 1 to 8 stay centred where it stands (the origin).
			var changes = new Dictionary<Index, int>();
			var flags = new Dictionary<int, int>();
			for (int itr = 0; itr < 18; itr++)
				if (itr != Itr(1, 0))
				{
					changes[new Index(itr / 9, itr % 9)] = -1;
					flags[itr] = (int)CellFlag.Blank;
				}
			var gf = Match3Tests.Play(Match3Tests.Board(changes), Match3Tests.Goals, flags);

			StandIn.Run(1f);

			float left = gf.IndexToGlobalPoint(new Index(1, 0)).x, right = gf.IndexToGlobalPoint(new Index(8, 0)).x;
			Assert.Equal(0f, (left + right) / 2, 3);
		}
	}
}
