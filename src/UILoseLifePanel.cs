/*
 * A confirmation panel. ShowConfirm stores a callback and shows the panel, and OK hides the panel
 * before invoking that callback. Each show also closes match3text when it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UILoseLifePanel : UIBasePanel {

	public System.Action callback;
	public Match3Text match3text;

	public void ShowConfirm(System.Action callback) {
		this.callback = callback;
		ShowNext();
	}

	public void OnOkClick() {
		Hide();
		if (callback != null)
			callback();
	}

	protected override void OnShow() {
		base.OnShow();
		if (match3text!=null)
		{
			match3text.Close();
		} 
	}
}
