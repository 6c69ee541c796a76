/*
 * Init shows the panel with a crystal count text; ClickOk hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UILevelRewardPanel: UIBasePanel {
	public Text crysatallCount;

	public void Init(string count) {
		Show();
		crysatallCount.text = count;
	}

	public void ClickOk() {
		Hide();
	}

}
