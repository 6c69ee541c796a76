/*
 * Sets the message text, then shows the panel through ShowNext.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMessagePanel : UIBasePanel {

	public Text message;

	public void ShowMessage(string textMessage) {
		message.text = textMessage;
		ShowNext();
	}
}
