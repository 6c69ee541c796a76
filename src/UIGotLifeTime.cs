/*
 * Every frame, the Text on this object shows minutes and seconds until the next life, or MAX while
 * timeNextLife is DateTime.MinValue.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIGotLifeTime: MonoBehaviour {
	private Text target;

	private void Start() {
		target = GetComponent<Text>();
	}

	private void LateUpdate() {
		if (GameSave.inst.timeNextLife == DateTime.MinValue) {
			target.text = "MAX";
		} else {
			TimeSpan deltaTime = GameSave.inst.timeNextLife - DateTime.Now;
			target.text = string.Format("{0}:{1:d2}", deltaTime.Minutes, deltaTime.Seconds);


		}
	}
}
