/*
 * Tutorial panel that inserts the player name into its texts. It ignores CloseStep until canClose
 * is set, after 1 s or after lifeTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialStep : UIBasePanel {
	public float lifeTime = 0f;
	public bool canClose = false;

	protected override void OnShow()
	{
		base.OnShow();
		
		if (lifeTime > 0) {
			CancelInvoke("CloseStep");
			Invoke("CanClose", lifeTime);
		}

		Text[] texts = GetComponentsInChildren<Text>();
		foreach (var text in texts) {
			// Overwrites the text itself, so {0} is replaced only on the first show.
			text.text = string.Format(text.text, GameSave.inst.playerName);
		}

		Invoke("CanClose", 1f);
	}

	private void CanClose () {
		canClose = true;
	}

	public void CloseStep () {
		// Clicks that come before canClose is set are ignored.
		if (!canClose) return;

		TutorialMan.inst.CompleteShowingStep();
	}
}
