using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class UIGotRewardPanel: UIBasePanel {
	public UIMap mainUI;
	public Image CloseButton;
	public Text countText;

	/// <summary>
	/// On show, the panel hides the reward video panel, adds a random coin reward to money and
	/// displays it.
	/// </summary>
	protected override void OnShow() {
		if (mainUI)
			mainUI.rewardVideoPanel.Hide();

		Debug.Log("--------------------------UIGotRewardPanel SHOW----------------------");
		// Range(int, int) excludes its maximum, so this gives 10 to 40; with a 70% chance it is
		// then redrawn as 10 or 20.
		int coins = UnityEngine.Random.Range(1, 5) * 10;
		if (UnityEngine.Random.value > 0.3f)
			coins = UnityEngine.Random.Range(1, 3) * 10;
		if (coins > 0)
			GameSave.inst.numMoney += coins;

		countText.text = coins.ToString();

		Sounds.inst.Play("coins_goin");

		base.OnShow();
	}

}
