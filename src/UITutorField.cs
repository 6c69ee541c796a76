/*
 * Tutorial mask over the game field. Every child cell image is turned on, then the cells at the
 * given child indexes are turned off to leave holes. The panel is then moved onto the GameField
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITutorField : UIBasePanel {
	public static UITutorField inst { get; private set; }
	
	public Transform field;

	protected override void Awake() {
		base.Awake();
		inst = this;
	}

	public void Show(List<int> iters) {
		foreach (Transform child in field) {
			child.GetComponent<Image>().enabled = true;
		}

		var gameField = GameObject.Find("GameField");
		transform.position = gameField.transform.position;

		foreach (int iter in iters) {
			// Each index is a child position and must be below field.childCount.
			field.GetChild(
				iter
			).GetComponent<Image>().enabled = false;
		}

		Show();
	}
}
