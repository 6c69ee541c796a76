/*
 * Tutorial step shown during a match. It gathers cells to uncover from fixed indices, cells of one
 * jewel type and flagged cells, and passes them to UITutorField. It can also show a move hint, and
 * it limits which cells can be touched until the step is hidden.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;

public class UITutorialGameStep : UITutorialStep {
	public Match3.CellFlag flag = CellFlag.None;
	public List<int> hintIters;
	public List<int> canTouchDragIters;
	public int typeJewel = -1;
	public List<int> enIters = new List<int>();
	public ItemManager.ItemType itemType = ItemManager.ItemType.None;

	protected override void OnShow()
	{
		var gameField = GameObject.Find("GameField").GetComponent<GameField>();
		var endGame = gameField.GetComponent<Match3EndGame>();
		// No tutorial is shown while end-game is running, and base.OnShow is skipped as well.
		if (endGame && endGame.enabled) return;

		base.OnShow();

		// Gives one of the required item when the player has none.
		if (itemType != ItemManager.ItemType.None && ItemManager.inst.GetCount(itemType) == 0) 
			ItemManager.inst.AddItem(itemType, 1);

		var points = new List<int>();
		points.AddRange(enIters);

		// A value of -1 turns off the jewel-type lookup.
		if (typeJewel >= 0) {
			var indexes = gameField.field.GetIndexesByType(typeJewel);
			points.AddRange(indexes);
		}

		if (flag != CellFlag.None) {
			var indexes = gameField.field.GetIndexesByFlag(flag);
			points.AddRange(indexes);
		}

		if (hintIters.Count > 0) gameField.GetComponent<Match3Hint>().ShowHint(hintIters);

		// Copied, so clearing it on hide leaves the serialized list intact.
		gameField.canUseIters = new List<int>(canTouchDragIters);

		UITutorField.inst.Show(points);
	}

	protected override void OnHide()
	{
		base.OnHide();

		var gameField = GameObject.Find("GameField").GetComponent<GameField>();
		// Empties the touch restriction that OnShow set.
		gameField.canUseIters.Clear();

		UITutorField.inst.Hide();
	}
}
