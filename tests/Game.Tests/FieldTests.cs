using Match3;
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
}
