/*
 * Each show grants one life and plays a sound before the base show runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIGotFreeLifePanel: UIBasePanel {
	public UIMap mainUI;
	public Image CloseButton;

	protected override void OnShow() {

		GameSave.inst.AddLife(1);
		Sounds.inst.Play("full_energy01");

		base.OnShow();
	}
}
