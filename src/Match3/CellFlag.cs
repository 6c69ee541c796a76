using System;

namespace Match3
{
	/// <summary>
	/// Cell state bits, stored as ints in the levels file and the editor. Each member is one bit;
	/// layered obstacles set their lower layers too (Brick3 = Brick|Brick2|Brick3 on a cell).
	/// </summary>
	[Flags]
	public enum CellFlag
	{
		None = 0,
		Blank = 1 << 0,
		Empty = 1 << 1,
		Lock = 1 << 2,
		Lock2 = 1 << 3,
		Freeze = 1 << 4,
		Brick = 1 << 5,
		Brick2 = 1 << 6,
		Brick3 = 1 << 7,
		Backing = 1 << 8,
		Backing2 = 1 << 9,
		Backing3 = 1 << 10,
		Nut = 1 << 11,
		Pizza = 1 << 12,
		MoreStep = 1 << 13,
		Gift = 1 << 14,
		Gift2 = 1 << 15,
		Syrup = 1 << 16,
		Stone = 1 << 17,
		NotDown = 1 << 18,
		NotFill = 1 << 19,
		Bee = 1 << 20,
		Hidden = 1 << 21
	}
}
