using System;
using System.Collections.Generic;
using Fx;
using UnityEngine;

namespace Match3
{
	/// <summary>
	/// Runs the board beside GameField: selection and swaps, the action queue, matches, falls and
	/// refills, bonuses, boosters, mixing and the search for moves. Field data changes at once;
	/// the queued actions only show it, and matches are checked when the queue is idle.
	/// </summary>
	public class Match3Logic : MonoBehaviour
	{
		const float SWAP_TIME = 0.2f;
		const float DESTROY_TIME = 0.2f;
		const float COLLECT_TIME = 0.3f;
		const float MIX_TIME = 0.5f;
		const int MATCH_SCORE = 20;

		/// <summary> Once per settled chain; handlers may queue actions, which start a new chain. </summary>
		public event Action OnCompleteAllActionEvent = () => { };
		/// <summary> Once per counted move, before that move's completion event. </summary>
		public event Action OnStepEvent = () => { };
		public event Action<int, int> OnAddSwapActionEvent = (itr1, itr2) => { };
		public event Action<int> OnSelectJewelEvent = itr => { };
		public event Action<JewelAction> OnAddJewelActionEvent = action => { };

		public GameField gf { get; private set; }
		public JewelDownLogic jdLogic = new JewelDownLogic();
		/// <summary> Cells to re-test for matches when the queue is idle; duplicates are harmless. </summary>
		[HideInInspector] public List<int> checkMatchList = new List<int>();
		[HideInInspector] public Index indexSelect = new Index(-1, -1);

		List<JewelAction> _actions = new List<JewelAction>();
		List<JewelAction> _updateActions = new List<JewelAction>();
		JewelAction _itemAction;
		bool _needFall;
		bool _isChain;
		bool _isEndGame;

		Field field { get { return gf.field; } }

		public bool haveActions { get { return _actions.Count > 0; } }

		public bool isFreeState { get { return !haveActions && !_isChain && !_needFall && checkMatchList.Count == 0; } }

		public bool isActiveField { get { return enabled && !_isEndGame && isFreeState; } }

		#region Unity and messages

		void Awake()
		{
			gf = GetComponent<GameField>();
		}

		void Update()
		{
			if (gf.isEdit)
				return;

			if (_actions.Count > 0)
			{
				float dt = Time.deltaTime;
				_updateActions.Clear();
				_updateActions.AddRange(_actions);
				foreach (var action in _updateActions)
				{
					action.Update(dt);
					if (action.IsComplete())
					{
						_actions.Remove(action);
						OnCompleteAction(action);
					}
				}
			}

			if (_needFall)
				CheckFallAll();

			if (_actions.Count == 0)
				Resolve();
		}

		public void Pause(bool pause)
		{
			enabled = !pause;
		}

		void Reset()
		{
			_isEndGame = false;
			enabled = true;
		}

		void EndGame()
		{
			// Input stops; what is queued still resolves.
			_isEndGame = true;
			Unselect();
		}

		void ResumeGame()
		{
			_isEndGame = false;
		}

		#endregion

		#region Setup

		public void InitArrays()
		{
			StopAllCoroutines();
			_actions.Clear();
			checkMatchList.Clear();
			indexSelect.Set(-1, -1);
			_itemAction = null;
			_needFall = false;
			_isChain = false;
			_isEndGame = false;
			jdLogic = new JewelDownLogic();
		}

		public void CheckMatchAll()
		{
			for (int itr = 0; itr < field.numCells; itr++)
				checkMatchList.Add(itr);
			_isChain = true;
		}

		#endregion

		#region Actions

		public void AddAction(JewelAction action)
		{
			_actions.Add(action);
			_isChain = true;
			OnAddJewelActionEvent(action);
		}

		void OnCompleteAction(JewelAction action)
		{
			if (action == _itemAction)
				_itemAction = null;

			if (action is DestroyJewelAction)
			{
				gf.RemoveJewel(action.itr);
				field.SetLock(action.itr, false);
				_needFall = true;
			}
			else if (action is SwapJewelsAction)
			{
				var swap = (SwapJewelsAction)action;
				if (!swap.isBack)
					OnSwapComplete(swap.itr, swap.itr2);
			}
			else if (action is FallJewelsAction)
			{
				checkMatchList.Add(action.itr);
				jdLogic.CheckDown(field.ItrToIndex(action.itr));
				GameSounds.DropJewel();
			}
			else if (action is CollectBonusAction)
			{
				var collect = (CollectBonusAction)action;
				for (int n = 1; n < collect.indexes.Count; n++)
				{
					gf.RemoveJewel(collect.indexes[n]);
					field.SetLock(collect.indexes[n], false);
				}
				_needFall = true;
				gf.jewels[collect.itr].isDestroy = false;
				AddBonus(collect.itr, collect.bonusType);
			}
		}

		/// <summary>
		/// Queue idle: test the listed cells, then at the end of a chain remove down jewels, mix a
		/// board without moves and report the chain complete.
		/// </summary>
		void Resolve()
		{
			if (checkMatchList.Count > 0)
			{
				CheckMatchList();
				if (haveActions)
					return;
			}
			if (!_isChain)
				return;

			// Falls again until none starts: cells under a blocker are filled obliquely.
			CheckFallAll();
			if (haveActions)
				return;
			jdLogic.CheckAll();
			if (haveActions)
				return;
			if (SearchMatch() == null && MixField())
				return;

			_isChain = false;
			OnCompleteAllActionEvent();
		}

		#endregion

		#region Input

		public void SelectJewel(Index index)
		{
			if (!isActiveField)
				return;
			if (!field.CanUseCell(index))
			{
				if (indexSelect.IsValid() && field.IsNext(indexSelect, index))
					GameSounds.ErrorSwap();
				return;
			}

			int itr = field.IndexToItr(index);
			if (ItemManager.inst.selectItem != ItemManager.ItemType.None)
			{
				UseItem(itr);
				return;
			}
			if (indexSelect.Equals(index))
				return;
			if (!field.IsNext(indexSelect, index))
			{
				Select(index);
				return;
			}

			int itrSelect = field.IndexToItr(indexSelect);
			Unselect();
			// The action reads the jewels where they are, so it is built before the data swap.
			AddAction(new SwapJewelsAction(SWAP_TIME, false, gf, itrSelect, itr));
			OnAddSwapActionEvent(itrSelect, itr);
			gf.SwapJewels(itrSelect, itr);
			GameSounds.SwapJewel(false);
		}

		public void CheckUnselect(Index index)
		{
			if (indexSelect.Equals(index))
				Unselect();
		}

		/// <summary> Fires an armed bomb (second tap); true when it was a move. </summary>
		public bool CheckBonus(Index index)
		{
			if (!isActiveField)
				return false;
			Unselect();
			OnMatchJewel(field.IndexToItr(index), MatchType.Bonus);
			return true;
		}

		public void PlayerStep()
		{
			GameStatistic.SendVar(StatID.Steps, 1);
			OnStepEvent();
		}

		void Select(Index index)
		{
			indexSelect.CopyFrom(index);
			gf.OnSelectJewel(index);
			GameSounds.TapJewel();
			OnSelectJewelEvent(field.IndexToItr(index));
		}

		void Unselect()
		{
			indexSelect.Set(-1, -1);
			gf.OnUnselectJewel();
		}

		/// <summary>
		/// The booster chosen in ItemManager acts on the tapped cell; the swap booster takes a
		/// second, adjacent cell. Boosters without a cell are used through ItemManager.UseBonus.
		/// </summary>
		void UseItem(int itr)
		{
			ItemManager.ItemType item = ItemManager.inst.selectItem;
			switch (item)
			{
				case ItemManager.ItemType.Del:
					_itemAction = new ApplyBonusDelAction(this, itr);
					break;
				case ItemManager.ItemType.Cross:
					_itemAction = new ApplyBonusLineAction(this, itr);
					break;
				case ItemManager.ItemType.Broom:
				case ItemManager.ItemType.Twist:
					_itemAction = new ApplyBonusTurnTwistAction(this, itr);
					break;
				case ItemManager.ItemType.Swap:
					if (!field.IsNext(indexSelect, field.ItrToIndex(itr)))
					{
						Select(field.ItrToIndex(itr));
						return;
					}
					_itemAction = new ApplyBonusSwapAction(this, field.IndexToItr(indexSelect), itr);
					break;
				default:
					ItemManager.inst.UseBonus(item);
					ItemManager.inst.selectItem = ItemManager.ItemType.None;
					return;
			}
			AddAction(_itemAction);
			ItemManager.inst.IncSelectBonus();
		}

		/// <summary>
		/// itr1 was selected first; the data are already swapped. Bonus pairs fire, a match stays,
		/// anything else swaps back.
		/// </summary>
		void OnSwapComplete(int itr1, int itr2)
		{
			Jewel j1 = gf.jewels[itr1];
			Jewel j2 = gf.jewels[itr2];
			if (j1.bonusType == Jewel.BonusType.Super && j2.bonusType == Jewel.BonusType.Super)
			{
				j1.bonusType = Jewel.BonusType.None;
				j2.bonusType = Jewel.BonusType.None;
				GameStatistic.inst.SendVar("bonus_" + Jewel.BonusType.Super, 1);
				AddAction(new ApplyDoubleSuperBonusAction(this, itr2));
			}
			else if (j2.bonusType == Jewel.BonusType.Super && field.GetType(itr1) < 7)
			{
				ApplySuperSwap(itr2, itr1);
			}
			else if (j1.bonusType == Jewel.BonusType.Super && field.GetType(itr2) < 7)
			{
				ApplySuperSwap(itr1, itr2);
			}
			else if (j1.isBonusBomb || j2.isBonusBomb)
			{
				if (j2.isBonusBomb)
					OnMatchJewel(itr2, MatchType.Bonus);
				if (j1.isBonusBomb)
					OnMatchJewel(itr1, MatchType.Bonus);
			}
			else if (IsLineBonus(j1) && IsLineBonus(j2))
			{
				// Two lines make a cross where the first jewel landed; the other line goes with it.
				j1.bonusType = Jewel.BonusType.None;
				j2.bonusType = Jewel.BonusType.Cross;
				OnMatchJewel(itr2, MatchType.Bonus);
			}
			else if (IsMatch(itr1) || IsMatch(itr2))
			{
				checkMatchList.Add(itr2);
				checkMatchList.Add(itr1);
			}
			else
			{
				AddAction(new SwapJewelsAction(SWAP_TIME, true, gf, itr1, itr2));
				gf.SwapJewels(itr1, itr2);
				GameSounds.SwapJewel(true);
				return;
			}
			PlayerStep();
		}

		void ApplySuperSwap(int itrSuper, int itrOther)
		{
			// The super is spent here, so clearing its cell does not fire it again.
			gf.jewels[itrSuper].bonusType = Jewel.BonusType.None;
			GameStatistic.inst.SendVar("bonus_" + Jewel.BonusType.Super, 1);
			AddAction(new ApplySuperBonusAction(this, itrSuper, field.GetType(itrOther), gf.jewels[itrOther].bonusType));
		}

		static bool IsLineBonus(Jewel jewel)
		{
			return jewel.bonusType == Jewel.BonusType.HLine || jewel.bonusType == Jewel.BonusType.VLine;
		}

		#endregion

		#region Matches

		/// <summary> A line of 3+ or a 2x2 quad at itr, from the field types only. </summary>
		public bool IsMatch(int itr)
		{
			return GetMatch(itr, MatchResult.Helper).isMatch;
		}

		public bool IsValidMatchItr(int itr)
		{
			return field.CanMatchCell(itr) && gf.jewels[itr] != null && !gf.jewels[itr].isDestroy;
		}

		/// <summary>
		/// Fills result with the cells of itr's colour in its row (horizontal) and column
		/// (vertical); a quad counts only where no line is made.
		/// </summary>
		MatchResult GetMatch(int itr, MatchResult result)
		{
			result.checkItr = itr;
			if (!field.CanMatchCell(itr) || field.GetType(itr) >= 7)
				return result;

			Index index = field.ItrToIndex(itr);
			AddSameInLine(itr, index, 1, 0, result.horizontal);
			AddSameInLine(itr, index, -1, 0, result.horizontal);
			AddSameInLine(itr, index, 0, 1, result.vertical);
			AddSameInLine(itr, index, 0, -1, result.vertical);

			if (result.horizontal.Count == 1 && result.vertical.Count == 1)
			{
				int quad = field.IndexToItr(new Index(field.ItrToIndex(result.horizontal[0]).i, field.ItrToIndex(result.vertical[0]).j));
				if (field.CanMatchCell(quad) && field.CheckType(itr, quad))
					result.quadItr = quad;
			}
			return result;
		}

		void AddSameInLine(int itr, Index index, int di, int dj, List<int> list)
		{
			Index next = new Index(index.i + di, index.j + dj);
			while (field.IsValidIndex(next) && field.CanMatchCell(next) && field.CheckType(itr, field.IndexToItr(next)))
			{
				list.Add(field.IndexToItr(next));
				next.Offset(di, dj);
			}
		}

		void CheckMatchList()
		{
			var list = new List<int>(checkMatchList);
			checkMatchList.Clear();
			foreach (int itr in list)
			{
				MatchResult result = GetMatch(itr, MatchResult.Helper);
				if (!result.isMatch)
					continue;
				result = result.Clone();
				GameSounds.MatchCombo(result);
				if (result.isBonus)
				{
					CollectBonus(result);
				}
				else
				{
					foreach (int i in result.indexes)
						OnMatchJewel(i, MatchType.Simple);
				}
			}
		}

		/// <summary>
		/// The plain jewels fly into the first one (the checked cell, or the first plain one), which
		/// becomes the bonus; bonus jewels of the match fire.
		/// </summary>
		void CollectBonus(MatchResult result)
		{
			List<int> indexes = new List<int>(result.indexes);
			int first = indexes.FindIndex(i => !gf.jewels[i].isBonus);
			if (first < 0)
			{
				foreach (int i in indexes)
					OnMatchJewel(i, MatchType.Simple);
				return;
			}
			indexes[first] = indexes[0];
			indexes[0] = result.indexes[first];
			// A chained jewel stays, as in a 3-match: only its chain is hit.
			foreach (int i in indexes.FindAll(n => n != indexes[0] && field.IsStateLock(n)))
			{
				OnMatchJewel(i, MatchType.Simple);
				indexes.Remove(i);
			}

			var action = new CollectBonusAction(gf, indexes, COLLECT_TIME) { bonusType = result.bonusType };
			gf.OnMatchJewel(action.itr, MatchType.Simple, false, true);
			field.SetLock(action.itr, true);
			for (int n = 1; n < action.indexes.Count; n++)
				ReleaseJewel(action.indexes[n], MatchType.Simple);
			AddAction(action);

			foreach (int i in indexes)
			{
				if (gf.jewels[i].isBonus && !gf.jewels[i].isDestroy)
					OnMatchJewel(i, MatchType.Simple);
			}
		}

		/// <summary>
		/// Destroys the jewel at itr and fires its bonus. A chained, covered or down jewel stays and
		/// only its layers are hit, as is an empty cell; cells already going are skipped.
		/// </summary>
		public void OnMatchJewel(int itr, MatchType type)
		{
			if (field.IsHidden(itr))
				return;
			Jewel jewel = gf.jewels[itr];
			if (jewel == null || field.IsStateLock(itr) || field.IsUpJewelTile(itr) || field.GetType(itr) == 7)
			{
				gf.OnMatchJewel(itr, type, _itemAction != null, type == MatchType.Simple);
				return;
			}
			if (jewel.isDestroy || field.IsLock(itr))
				return;

			jewel.isDestroy = true;
			FxManager.lastDestroyPos = jewel.transform.position;
			FxManager.OnJewelDestroy(jewel);
			AddAction(new DestroyJewelAction(jewel.transform, DESTROY_TIME) { itr = itr });
			ReleaseJewel(itr, type);

			if (jewel.isBonus)
				AddApplyBonus(itr, jewel.bonusType);
		}

		/// <summary>
		/// What a jewel that goes away counts for. The layers are hit before the cell is locked, as
		/// GameField ignores a locked cell.
		/// </summary>
		void ReleaseJewel(int itr, MatchType type)
		{
			gf.OnMatchJewel(itr, type, _itemAction != null, type == MatchType.Simple);
			field.SetLock(itr, true);

			int jewelType = field.GetType(itr);
			if (jewelType < 7)
				GameStatistic.SendMatchElem(jewelType);
			if (gf.jewels[itr].isSpecial)
				GameStatistic.SendVar(StatID.Special, 1);
			jdLogic.OnDestroyJewel();
			SendMessage("OnReleaseCell", itr, SendMessageOptions.DontRequireReceiver);
			SendScore(MATCH_SCORE, itr);
		}

		public void SendScore(int score, int itr)
		{
			GameStatistic.SendScore(score);
			Jewel jewel = gf.jewels[itr];
			FxManager.ShowScoreFx(score, gf.IndexToGlobalPoint(field.ItrToIndex(itr)), jewel != null ? jewel.color : Color.white);
		}

		#endregion

		#region Bonuses

		public void AddBonus(int itr, Jewel.BonusType type)
		{
			Jewel jewel = gf.jewels[itr];
			if (jewel.isBonus)
				jewel.Release();
			jewel.bonusType = type;
			FxManager.OnAddBonus(jewel);
			// Also ends the lock PowerController sets on its target.
			field.SetLock(itr, false);
		}

		/// <summary> Fires a bonus of the given kind at itr (also where no jewel is, as a pizza). </summary>
		public void AddApplyBonus(int itr, Jewel.BonusType type)
		{
			// GameField damages a pizza even on a locked cell, where it cannot remove it: such a
			// pizza is still there and fires when it goes.
			if (type == Jewel.BonusType.PizzaBomb && field.IsState(itr, CellFlag.Pizza))
				return;
			Index index = field.ItrToIndex(itr);
			// FxManager's bomb effect reads the jewel of the cell.
			if (gf.jewels[itr] != null)
				FxManager.ShowBonusFx(gf, type, index);
			GameSounds.ApplyBonus(type);
			GameStatistic.inst.SendVar("bonus_" + type, 1);

			switch (type)
			{
				case Jewel.BonusType.HLine:
					DestroyHorizontalLine(index);
					break;
				case Jewel.BonusType.VLine:
					DestroyVerticalLine(index);
					break;
				case Jewel.BonusType.Cross:
					DestroyHorizontalLine(index);
					DestroyVerticalLine(index);
					break;
				case Jewel.BonusType.Super:
					ApplySuperBonus(field.GetType(itr));
					break;
				default:
					foreach (int i in GetCellsByBomb(index, type))
						OnMatchJewel(i, MatchType.Bonus);
					break;
			}
		}

		/// <summary> On a random plain jewel; None picks a line, flown in from the step counter. </summary>
		public void AddRandomBonus(Jewel.BonusType type)
		{
			int itr = GetRandomValidJewelItr();
			if (itr < 0)
				return;
			if (type == Jewel.BonusType.None)
			{
				type = UnityEngine.Random.value > 0.5f ? Jewel.BonusType.VLine : Jewel.BonusType.HLine;
				FxManager.StepToBonus(gf.jewels[itr]);
			}
			AddBonus(itr, type);
		}

		public void ApplySuperBonus(int typeJewel)
		{
			foreach (int itr in field.GetIndexesByType(typeJewel))
				OnMatchJewel(itr, MatchType.Bonus);
		}

		public void ApplyDoubleSuperBonus()
		{
			for (int itr = 0; itr < field.numCells; itr++)
				OnMatchJewel(itr, MatchType.Bonus);
		}

		/// <summary> Row index.j. </summary>
		public void DestroyHorizontalLine(Index index)
		{
			for (int i = 0; i < field.rows; i++)
				OnMatchJewel(field.IndexToItr(new Index(i, index.j)), MatchType.Bonus);
		}

		/// <summary> Column index.i. </summary>
		public void DestroyVerticalLine(Index index)
		{
			for (int j = 0; j < field.cols; j++)
				OnMatchJewel(field.IndexToItr(new Index(index.i, j)), MatchType.Bonus);
		}

		/// <summary> The cells a bomb of this kind clears around index. </summary>
		public List<int> GetCellsByBomb(Index index, Jewel.BonusType type)
		{
			switch (type)
			{
				case Jewel.BonusType.Bomb2:
				case Jewel.BonusType.TwistBomb:
					return field.GetNextCross(index, 5);
				case Jewel.BonusType.Bomb3:
				case Jewel.BonusType.DoubleBomb:
					return field.GetNextQuad(index, 5);
				case Jewel.BonusType.Bomb4:
				case Jewel.BonusType.DoubleBomb2:
					return field.GetNextCross(index, 7);
			}
			return field.GetNextQuad(index, 3);
		}

		public List<int> GetAllBonusJewel()
		{
			var list = new List<int>();
			for (int itr = 0; itr < field.numCells; itr++)
			{
				if (gf.jewels[itr] != null && gf.jewels[itr].isBonus)
					list.Add(itr);
			}
			return list;
		}

		/// <summary> A random usable plain colour jewel, or -1. </summary>
		public int GetRandomValidJewelItr()
		{
			List<int> list = field.GetCanUseIndexes();
			list.RemoveAll(i => gf.jewels[i].isBonus || field.GetType(i) >= 7);
			return list.Count > 0 ? list[UnityEngine.Random.Range(0, list.Count)] : -1;
		}

		#endregion

		#region Fall and fill

		/// <summary>
		/// Moves jewels down into empty cells (a falling jewel is redirected), fills columns open to
		/// the top with new jewels, and when nothing falls straight lets one jewel slide obliquely.
		/// </summary>
		public void CheckFallAll()
		{
			_needFall = false;
			bool moved = false;
			Index index = new Index();
			for (int i = 0; i < field.rows; i++)
			{
				int spawn = 0;
				for (int j = field.cols - 1; j >= 0; j--)
				{
					index.Set(i, j);
					if (!field.IsEmpty(index))
						continue;
					Index above = FindAbove(index);
					if (CanFall(above))
						MoveJewel(field.IndexToItr(above), field.IndexToItr(index));
					else if (CanSpawn(above))
						SpawnJewel(index, new Index(i, above.j + 1), ++spawn);
					else
						continue;
					moved = true;
				}
			}
			if (!moved)
				FallObliquely();
		}

		public bool CanFallObliquely(int itr)
		{
			return GetObliqueTarget(field.ItrToIndex(itr)) >= 0;
		}

		void FallObliquely()
		{
			Index index = new Index();
			for (int j = field.cols - 2; j >= 0; j--)
			{
				for (int i = 0; i < field.rows; i++)
				{
					index.Set(i, j);
					int target = GetObliqueTarget(index);
					if (target >= 0)
					{
						MoveJewel(field.IndexToItr(index), target);
						// The cell left behind is filled on the next pass.
						_needFall = true;
						return;
					}
				}
			}
		}

		/// <summary> An empty cell below or beside, that nothing reaches straight from above. </summary>
		int GetObliqueTarget(Index from)
		{
			if (!CanFall(from) || field.IsEmpty(new Index(from.i, from.j + 1)))
				return -1;
			for (int di = -1; di <= 1; di += 2)
			{
				Index to = new Index(from.i + di, from.j + 1);
				if (field.IsEmpty(to) && !CanFillStraight(to))
					return field.IndexToItr(to);
			}
			return -1;
		}

		bool CanFillStraight(Index index)
		{
			// A locked cell above is being cleared and opens the way soon.
			Index above = new Index(index.i, index.j - 1);
			while (field.IsEmpty(above) || (field.IsValidIndex(above) && field.IsLock(above)))
				above.j--;
			return CanFall(above) || CanSpawn(above);
		}

		/// <summary> The first cell above index that is not empty (j = -1 past the top). </summary>
		Index FindAbove(Index index)
		{
			Index above = new Index(index.i, index.j - 1);
			while (field.IsEmpty(above))
				above.j--;
			return above;
		}

		bool CanFall(Index index)
		{
			return field.IsNotEmpty(index) && !field.IsStateLock(index);
		}

		/// <summary> The run of empty cells below above reaches the top of a column that is filled. </summary>
		bool CanSpawn(Index above)
		{
			Index top = new Index(above.i, above.j + 1);
			return gf.IsTopCell(top) && !field.IsState(top, CellFlag.NotFill);
		}

		void MoveJewel(int from, int to)
		{
			Jewel jewel = gf.jewels[from];
			field.SetType(to, field.GetType(from));
			gf.SetJewel(to, jewel);
			field.SetType(from, -1);
			gf.SetJewel(from, null);

			Index index = field.ItrToIndex(to);
			Vector2 end = gf.IndexToWorldPoint(index);
			FallJewelsAction fall = FindFall(jewel);
			if (fall != null)
				fall.Reset(end, to);
			else
				AddAction(new FallJewelsAction(jewel.transform, end, 0f, gf.GetVisiblePos(index)) { itr = to });
		}

		/// <summary> A new jewel (a down jewel when one is due) starts n cells above the column top. </summary>
		void SpawnJewel(Index index, Index top, int n)
		{
			Jewel jewel;
			if (jdLogic.CanSpawn())
			{
				jewel = gf.GetNewJewel(7);
				jdLogic.OnSpawn();
			}
			else
			{
				jewel = gf.GetRandomNewJewel();
			}
			int itr = field.IndexToItr(index);
			field.SetType(itr, jewel.type);
			gf.SetJewel(itr, jewel);
			jewel.transform.localPosition = gf.IndexToWorldPoint(top) + Vector2.up * (GameField.quadSize * n);
			AddAction(new FallJewelsAction(jewel.transform, gf.IndexToWorldPoint(index), 0f, gf.GetVisiblePos(index)) { itr = itr });
		}

		FallJewelsAction FindFall(Jewel jewel)
		{
			foreach (var action in _actions)
			{
				var fall = action as FallJewelsAction;
				if (fall != null && fall.target == jewel.transform)
					return fall;
			}
			return null;
		}

		#endregion

		#region Moves and mixing

		/// <summary> One possible move, or null. </summary>
		public MatchResult SearchMatch()
		{
			List<MatchResult> list = SearchMatchList();
			return list.Count > 0 ? list[UnityEngine.Random.Range(0, list.Count)] : null;
		}

		public List<MatchResult> SearchMatchAll()
		{
			return SearchMatchList();
		}

		/// <summary>
		/// Every swap that makes a match: the jewel of pairItr moved to checkItr matches the cells in
		/// indexes (checkItr first).
		/// </summary>
		public List<MatchResult> SearchMatchList()
		{
			var list = new List<MatchResult>();
			for (int itr = 0; itr < field.numCells; itr++)
			{
				if (!field.CanUseCell(itr))
					continue;
				foreach (int pair in field.GetNext(itr))
				{
					if (!field.CanUseCell(pair) || field.CheckType(itr, pair))
						continue;
					field.Swap(itr, pair);
					MatchResult result = GetMatch(itr, MatchResult.Helper);
					if (result.isMatch)
					{
						result = result.Clone();
						result.pairItr = pair;
						list.Add(result);
					}
					field.Swap(itr, pair);
				}
			}
			return list;
		}

		/// <summary>
		/// Shuffles the usable jewels until there is a move (recolouring any that match at once, and
		/// making a move if need be); false when none came (the jewels stay shuffled).
		/// </summary>
		public bool MixField()
		{
			List<int> cells = field.GetCanUseIndexes();
			cells.RemoveAll(i => field.GetType(i) >= 7);
			bool haveMove = false;
			for (int attempt = 0; attempt < 10 && !haveMove; attempt++)
			{
				Shuffle(cells);
				haveMove = SearchMatch() != null || GenerateRandomCombo();
			}

			foreach (int itr in cells)
			{
				GameObject go = gf.jewels[itr].gameObject;
				EffectProc ep = FxManager.GetEffectProc(go);
				ep.DoneEffects();
				ep.AddEffect(new FxMoveTo(go, MIX_TIME) { to = gf.IndexToWorldPoint(field.ItrToIndex(itr)), isLocal = true });
			}
			checkMatchList.AddRange(cells);
			if (!haveMove)
				return false;

			AddAction(new MixFieldAction(MIX_TIME));
			SendMessage("OnMixField", SendMessageOptions.DontRequireReceiver);
			return true;
		}

		void Shuffle(List<int> cells)
		{
			var jewels = new List<Jewel>();
			var types = new List<int>();
			foreach (int itr in cells)
			{
				jewels.Add(gf.jewels[itr]);
				types.Add(field.GetType(itr));
			}
			for (int n = cells.Count - 1; n > 0; n--)
			{
				int k = UnityEngine.Random.Range(0, n + 1);
				Jewel jewel = jewels[n];
				jewels[n] = jewels[k];
				jewels[k] = jewel;
				int type = types[n];
				types[n] = types[k];
				types[k] = type;
			}
			for (int n = 0; n < cells.Count; n++)
			{
				field.SetType(cells[n], types[n]);
				gf.SetJewel(cells[n], jewels[n]);
			}
			foreach (int itr in cells)
			{
				if (!gf.jewels[itr].isBonus && IsMatch(itr))
				{
					gf.RemoveJewel(itr);
					gf.SetSafeRandomType(itr);
					gf.AddJewel(field.ItrToIndex(itr), field.GetType(itr));
				}
			}
		}

		/// <summary>
		/// Makes one move on a board without any: two plain jewels in line with a cell (not through
		/// its neighbour) take the colour of that neighbour, when that makes no match at once.
		/// </summary>
		public bool GenerateRandomCombo()
		{
			List<int> cells = field.GetCanUseIndexes();
			cells.RemoveAll(i => gf.jewels[i].isBonus || field.GetType(i) >= 7);
			while (cells.Count > 0)
			{
				int n = UnityEngine.Random.Range(0, cells.Count);
				int itr = cells[n];
				cells.RemoveAt(n);
				Index index = field.ItrToIndex(itr);
				foreach (int pair in field.GetNext(itr))
				{
					int type = field.GetType(pair);
					if (!field.CanUseCell(pair) || type >= 7 || field.CheckType(itr, pair))
						continue;
					// The line goes on away from the pair (d) or crosses it (e).
					Index pairIndex = field.ItrToIndex(pair);
					int di = index.i - pairIndex.i, dj = index.j - pairIndex.j, ei = dj, ej = di;
					int[,] lines = { { di, dj, 2 * di, 2 * dj }, { ei, ej, 2 * ei, 2 * ej }, { -ei, -ej, -2 * ei, -2 * ej }, { -ei, -ej, ei, ej } };
					for (int l = 0; l < 4; l++)
					{
						if (TrySetCombo(new Index(index.i + lines[l, 0], index.j + lines[l, 1]), new Index(index.i + lines[l, 2], index.j + lines[l, 3]), type))
							return true;
					}
				}
			}
			return false;
		}

		bool TrySetCombo(Index a, Index b, int type)
		{
			if (!IsPlainCell(a) || !IsPlainCell(b))
				return false;
			int itrA = field.IndexToItr(a);
			int itrB = field.IndexToItr(b);
			int typeA = field.GetType(itrA);
			int typeB = field.GetType(itrB);
			field.SetType(itrA, type);
			field.SetType(itrB, type);
			if (IsMatch(itrA) || IsMatch(itrB))
			{
				field.SetType(itrA, typeA);
				field.SetType(itrB, typeB);
				return false;
			}
			gf.RemoveJewel(itrA);
			gf.AddJewel(a, type);
			gf.RemoveJewel(itrB);
			gf.AddJewel(b, type);
			return true;
		}

		bool IsPlainCell(Index index)
		{
			return field.CanUseCell(index) && field.GetType(index) < 7 && !gf.jewels[field.IndexToItr(index)].isBonus;
		}

		#endregion
	}
}
