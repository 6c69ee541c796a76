/*
 * Stores a rows-by-cols match-3 board as a flat array of Cell objects in row-major order and
 * answers queries about it. Most queries have two forms: an Index form (row i, column j) that
 * checks bounds and converts to a flat position, and an int form that works on the array position
 * directly. Each cell has an integer type (-1 means no piece), a CellFlag bit set and a separate
 * lock bool; predicates such as IsValidCell, CanMatchCell and CanUseCell combine these. Init must
 * run before other members, since it creates the array. Neighbour helpers return flat positions
 * for adjacency, squares, diamonds and full row/column crosses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	[Serializable]
	public class Field
	{
		/// <summary>
		/// Position itr holds the cell at row itr / cols, column itr % cols.
		/// </summary>
		Cell[] _cells;
		
		public Field()
		{
			
		}
		
		public int rows {get; private set;}
		public int cols {get; private set;}
		public int numCells {get {return cols * rows;}}
		
		public void Init(int rows, int cols)
		{
			this.rows= rows;
			this.cols= cols;

			// A new array is made on each Init, so earlier cells are dropped.
			_cells = new Cell [this.numCells];

			int itr= 0;
			
			// ячейки
			for(int i= 0; i < this.rows; i++)
			{
				for(int j= 0; j < this.cols; j++)
				{
					// Rows outer and columns inner give row-major order: with 3 cols, cell (1,2)
					// lands at 1*3+2 = 5, matching IndexToItr.
					_cells[itr]= new Cell {index= new Index {i= i, j= j}};
					itr++;
				}
			}
		}
		
		public bool IsValidIndex(Index index)
		{
			// Rows and columns are checked separately, because IndexToItr would wrap a column past
			// cols into the next row.
			return index.i >= 0 && index.j >= 0 && index.i < this.rows && index.j < this.cols;
		}
		
		public bool IsValidItr(int itr)
		{
			return itr >= 0 && itr < this.numCells;
		}
		
		public void SetType(Index index, int value)
		{
			if(IsValidIndex(index))
				SetType(IndexToItr(index), value);
		}
		
		public void SetType(int itr, int value)
		{
			// Out-of-range positions are ignored silently.
			if(!IsValidItr(itr))
				return;
			
			var cell= _cells[itr];
			cell.type= value;
		}
		
		// flag
		public void AddState(int itr, CellFlag state)
		{
			var cell= SafeGetCell(itr);
			if(cell != null)
			{
				// OR adds the bits and keeps the bits already set.
				cell.flag |= state;
			}
		}
		public void AddState(Index index, CellFlag state)
		{
			if(IsValidIndex(index))
				AddState(this.IndexToItr(index), state);
		}
		
		public void RemoveState(int itr, CellFlag state)
		{
			if(IsState(itr, state))
			{
				// Runs only when every bit of state is set, so XOR clears exactly those bits.
				_cells[itr].flag ^= state;
			}
		}
		public void RemoveState(Index index, CellFlag state)
		{
			if(IsValidIndex(index))
				RemoveState(this.IndexToItr(index), state);
		}
		
		public bool IsHaveState(int itr)
		{
			var cell= SafeGetCell(itr);
			if(cell != null)
			{
				// True when any flag bit is set.
				return cell.flag != CellFlag.None;
			}
			return false;
		}
		
		public bool IsState(int itr, CellFlag state)
		{
			var cell= SafeGetCell(itr);
			if(cell != null)
			{
				// Needs every bit in state; with a combined mask, a cell that has only some of the
				// bits gives false.
				return (cell.flag & state) == state;
			}
			return false;
		}
		
		public bool IsStateOnly(int itr, CellFlag state)
		{
			var cell= SafeGetCell(itr);
			if(cell != null)
			{
				// Exact equality, so a cell with extra bits besides state gives false.
				return cell.flag == state;
			}
			return false;
		}
		
		public bool IsState(Index index, CellFlag state)
		{
			if(IsValidIndex(index))
				return IsState(IndexToItr(index), state);
			return false;
		}
		
		public void ClearState(int itr)
		{
			var cell= SafeGetCell(itr);
			if(cell != null)
			{
				cell.flag = CellFlag.None;
			}
		}
		
		public void ClearCell(int itr)
		{
			// -1 is the "no piece" value that IsEmpty tests.
			SetType(itr, -1);
			ClearState(itr);
		}
		
		//is IsEmpty
		public bool IsEmpty(Index index)
		{
			return IsValidIndex(index) && IsEmpty(IndexToItr(index));
		}
		
		public bool IsEmpty(int itr)
		{
			// Empty means a usable cell (see IsValidCell) with type -1; blocked cells count as
			// neither empty nor not empty.
			return IsValidCell(itr) && GetType(itr) == -1;
		}
		
		//is IsNotEmpty
		public bool IsNotEmpty(Index index)
		{
			return IsValidIndex(index) && IsNotEmpty(IndexToItr(index));
		}
		
		public bool IsNotEmpty(int itr)
		{
			return IsValidCell(itr) && GetType(itr) >= 0;
		}
		
		public bool CanMatchCell(Index index)
		{
			if(IsValidIndex(index))
				return CanMatchCell(IndexToItr(index));
			return false;
		}
		
		public bool CanMatchCell(int itr)
		{
			// Needs no lock, a piece present (type >= 0) and no Gift, Syrup or Hidden cover.
			return IsLock(itr) == false && GetType(itr) >= 0 && !IsUpJewelTile(itr);
		}
		
		public bool IsValidCell(Index index)
		{
			return IsValidIndex(index)? IsValidCell(IndexToItr(index)) : false;
		}
		
		public bool IsValidCell(int itr)
		{
			// Valid means in range, unlocked, and carrying none of Blank, Empty, Hidden, Stone or
			// any brick-like flag.
			return IsValidItr(itr) && IsLock(itr) == false && IsState(itr, CellFlag.Blank) == false && IsState(itr, CellFlag.Empty) == false && IsBrickTile(itr) == false && IsState(itr, CellFlag.Hidden) == false && IsState(itr, CellFlag.Stone) == false;
		}
		
		//ячейка кирпич
		public bool IsBrickTile(Index index)
		{
			if(IsValidIndex(index))
				return IsBrickTile(IndexToItr(index));
			return false;
		}
		
		public bool IsBrickTile(int itr)
		{
			return IsState(itr, CellFlag.Brick) || IsState(itr, CellFlag.Pizza) || IsState(itr, CellFlag.MoreStep) || IsState(itr, CellFlag.Gift) || IsState(itr, CellFlag.Syrup);
		}
		
		public bool IsBrickTileEditor(int itr)
		{
			// Same as IsBrickTile but without Gift.
			return IsState(itr, CellFlag.Brick) || IsState(itr, CellFlag.Pizza) || IsState(itr, CellFlag.MoreStep) || IsState(itr, CellFlag.Syrup);
		} 
		
		public bool CanUseCell(Index index)
		{
			return IsValidIndex(index) ? CanUseCell(IndexToItr(index)) : false;
		}
		
		public bool CanUseCell(int itr)
		{
			// Adds the Lock/Freeze flags and Bee as exclusions on top of CanMatchCell.
			return this.CanMatchCell(itr) && !IsStateLock(itr) && !IsState(itr, CellFlag.Bee);
		}
		
		//is lock
		public bool IsLock(Index index)
		{
			// An out-of-range index counts as locked.
			if(!IsValidIndex(index))
				return true;
			return _cells[this.IndexToItr(index)].isLock;
		}
		
		public bool IsLock(int itr)
		{
			var cell= SafeGetCell(itr);
			// isLock is a separate bool, not the CellFlag.Lock bit that IsStateLock checks.
			return cell.isLock;
		}
		
		//set lock
		public void SetLock(Index index, bool value)
		{
			if(!IsValidIndex(index))
				return;
			_cells[this.IndexToItr(index)].isLock = value;
		}
		
		public void SetLock(int itr, bool value)
		{
			if(!IsValidItr(itr))
				return;
			_cells[itr].isLock = value;
		}
		
		//get type
		public int GetType(Index index)
		{
			return IsValidIndex(index) ? GetType(IndexToItr(index)) : -1;
		}
		
		public int GetType(int itr)
		{
			if(!IsValidItr(itr))
				return -1;
			return _cells[itr].type;
		}
		
		public void Swap(Index index0, Index index1)
		{
			Swap(IndexToItr(index0), IndexToItr(index1));
		}
		
		public void Swap(int itr1, int itr2)
		{
			// Swaps only the type values and leaves flags and locks where they are; SetType drops
			// invalid positions.
			var tmp= GetType(itr1);
			SetType(itr1, GetType(itr2));
			SetType(itr2, tmp);
		}
		
		public void SwapAll(int itr1, int itr2)
		{
			if(!IsValidItr(itr1) || !IsValidItr(itr2))
				return;
			// Swaps whole Cell objects, so flags, lock and the stored index move with the piece.
			var tmp= _cells[itr1];
			_cells[itr1]= _cells[itr2];
			_cells[itr2]= tmp;
		}
		
		public bool CheckType(Index index0, Index index1)
		{
			return CheckType(IndexToItr(index0), IndexToItr(index1));
		}
		
		public bool CheckType(int itr1, int itr2)
		{
			// Covered cells never match, even when their types are equal.
			if(IsUpJewelTile(itr1) || IsUpJewelTile(itr2))
				return false;
			
			return GetType(itr1) == GetType(itr2);
		}
		
		public bool IsNext(Index index0, Index index1)
		{
			if(!IsValidIndex(index0) || !IsValidIndex(index1))
				return false;
			
			// Adjacent means orthogonal distance 1; diagonal cells give false.
			if(index0.i == index1.i && Mathf.Abs(index0.j - index1.j) == 1)	
				return true;
			
			if(index0.j == index1.j && Mathf.Abs(index0.i - index1.i) == 1)	
				return true;
			
			return false;
		}
		
		public bool IsNext(int itr1, int itr2)
		{
			return IsNext(ItrToIndex(itr1), ItrToIndex(itr2));
		}
		
		public List<int> GetNext(int itr)
		{
			return this.GetNext(ItrToIndex(itr));
		}
		
		public List<int> GetNextQuad(Index index, int count = 3)
		{
			// Half-width of the square: count 3 gives offset 1, a 3x3 block around index.
			int offset= count / 2;
			var result= new List<int>();
			
			var tmpIndex= index.Clone();
			int maxI= tmpIndex.i + offset + 1;
			int maxJ= tmpIndex.j + offset + 1;
			
			// Loops may start at negative values; IsValidIndex drops those, and the rows/cols
			// tests cut the far side. Example: index (0,0) with count 3 scans rows -1..1 and
			// columns -1..1, and 4 cells remain.
			for(tmpIndex.i= index.i - offset; tmpIndex.i < rows && tmpIndex.i < maxI; tmpIndex.i++)
			{
				for(tmpIndex.j= index.j - offset; tmpIndex.j < cols && tmpIndex.j < maxJ; tmpIndex.j++)
				{
					if(IsValidIndex(tmpIndex))
						result.Add(IndexToItr(tmpIndex));
				}
			}
			
			return result;
		}
		public List<int> GetNextCross(Index index, int count)
		{
			// Builds a diamond: each row grows by one cell on each side up to the middle row, then
			// shrinks again.
			int offset= count / 2;
			var result= new List<int>();
			
			var tmpIndex= index.Clone();
			tmpIndex.i -= offset;
			
			int extent = 0;
			for(int i = 0; i < count; i++)
			{
				tmpIndex.j = index.j;
				tmpIndex.j -= extent;
				
				for(; tmpIndex.j < index.j + extent + 1; tmpIndex.j++)
				{
					if(IsValidIndex(tmpIndex))
						result.Add(IndexToItr(tmpIndex));
				}
				
				// Example with count 3: offset 1, so rows i-1, i and i+1 get half-widths 0, 1 and
				// 0, a plus shape of 5 cells.
				if(i < offset)
					++extent;
				else
					--extent;
				
				++tmpIndex.i;
			}
			
			return result;
		}
		
		public List<int> GetNext(Index index)
		{
			var result= new List<int>();
			
			var tmpIndex= index.Clone();
			
			// Reset before each step, since each direction is offset from the original index;
			// results come in the order i+1, i-1, j-1, j+1.
			tmpIndex.CopyFrom(index);
			tmpIndex.i ++;
			if(IsNext(index, tmpIndex))
				result.Add(IndexToItr(tmpIndex));
			
			tmpIndex.CopyFrom(index);
			tmpIndex.i--;
			if(IsNext(index, tmpIndex))
				result.Add(IndexToItr(tmpIndex));
			
			tmpIndex.CopyFrom(index);
			tmpIndex.j--;
			if(IsNext(index, tmpIndex))
				result.Add(IndexToItr(tmpIndex));
			
			tmpIndex.CopyFrom(index);
			tmpIndex.j++;
			if(IsNext(index, tmpIndex))
				result.Add(IndexToItr(tmpIndex));
			
			return result;
		}
		
		#region  Utilities
		
		/// <summary>
		/// Fills a caller-supplied Index when one is given, instead of allocating.
		/// </summary>
		public Index ItrToIndex(int itr, Index result = null)
		{
			if(result == null)
				result= new Index();

			// Example with 4 cols: itr 9 gives i=2, j=1.
			result.i= itr / cols;
			result.j= itr % cols;
			
			return result;
		}
		
		public int IndexToItr(Index index)
		{
			return index.i * cols + index.j;
		}
		
		public Cell SafeGetCell(Index index)
		{
			return IsValidIndex(index)? GetCell(index) : null;
		}
		
		public Cell GetCell(Index index)
		{
			return !IsValidIndex(index) ? null : GetCell(IndexToItr(index));
		}
		
		public Cell SafeGetCell(int itr)
		{
			return IsValidItr(itr)? this.GetCell(itr) : null;
		}
		
		public Cell GetCell(int itr)
		{
			// No bounds check; SafeGetCell adds one.
			return _cells[itr];
		}
		
		public int[] GetFillArray()
		{
			var list= new int[numCells];
			Cell cell;
			for(int i = 0; i < numCells; ++ i)
			{
				cell = _cells[i];
				// 1 marks cells with a Blank or Empty flag, 0 all other cells.
				if((cell.flag & CellFlag.Blank) == CellFlag.Blank || (cell.flag & CellFlag.Empty) == CellFlag.Empty)
					list[i] = 1;
				else
					list[i] = 0;
			}
			return list;
		}
		
		public List<int> GetValidMatchIndexes(List<int> list = null)
		{
			// A passed-in list is cleared and reused.
			if(list == null)
				list= new List<int>();
			else
				list.Clear();
			
			for(int itr = 0; itr < numCells; itr++)
			{
				if(CanMatchCell(itr))
				{
					list.Add(itr);
				}
			}
			return list;
		}
		
		public List<int> GetCanUseIndexes(List<int> list = null)
		{
			if(list == null)
				list= new List<int>();
			else
				list.Clear();
			
			
			for(int itr = 0; itr < numCells; itr++)
			{
				if(CanUseCell(itr))
				{
					list.Add(itr);
				}
			}
			return list;
		}
		
		public List<int> GetCross(Index index)
		{
			var result= new List<int>();
			// The centre comes first, then the rest of its column in rising i, then the rest of
			// its row in rising j, so the centre appears once. Example on 3x3 at (1,1): 4, 1, 7,
			// 3, 5.
			result.Add(this.IndexToItr(index));
			
			var tmpIndex= index.Clone();
			
			tmpIndex.i= 0;
			while(tmpIndex.i < rows)
			{
				if(tmpIndex.i != index.i)
					result.Add(this.IndexToItr(tmpIndex));
				
				tmpIndex.i ++;
			}
			
			tmpIndex= index.Clone();
			tmpIndex.j= 0;
			while(tmpIndex.j < cols)
			{
				if(tmpIndex.j != index.j)
					result.Add(this.IndexToItr(tmpIndex));
				
				tmpIndex.j ++;
			}
			
			return result;
		}
		
		//is gift syrup hidden
		public bool IsUpJewelTile(int itr)
		{
			// Gift, Syrup or Hidden cells cover their piece, which keeps it out of matching and
			// type lookups.
			return IsState(itr, CellFlag.Gift) || IsState(itr, CellFlag.Syrup) || IsHidden(itr);
		}
		
		//is hidden
		public bool IsHidden(int itr)
		{
			return IsState(itr, CellFlag.Hidden);
		}
		
		public List<int> GetIndexesByType(int type, List<int> list = null)
		{
			if(list == null)
				list= new List<int>();
			else
				list.Clear();
			
			for(int itr = 0; itr < numCells; itr++)
			{
				// Reads the type directly, so locked or blocked cells are still listed unless they
				// are covered.
				if(_cells[itr].type == type && !IsUpJewelTile(itr))
				{
					list.Add(itr);
				}
			}
			return list;
		}
		
		public List<int> GetIndexesByFlag(CellFlag flag, List<int> list = null)
		{
			if(list == null)
				list= new List<int>();
			else
				list.Clear();
			
			for(int itr = 0; itr < numCells; itr++)
			{
				if(this.IsState(itr, flag))
				{
					list.Add(itr);
				}
			}
			return list;
		}
		#endregion
		
		public bool IsStateLock(Index index)
		{
			return IsStateLock(IndexToItr(index));
		}
		
		public bool IsStateLock(int itr)
		{
			// Either the Lock or the Freeze flag counts.
			return IsState(itr, CellFlag.Lock) || IsState(itr, CellFlag.Freeze);
		}
	}
}
