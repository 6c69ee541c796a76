/*
 * Registers itself as current on Awake and clears it on destroy only while still registered.
 */
using UnityEngine;
using DG.Tweening;
public class UILifesOutPanel : UIBasePanel {
	public static UILifesOutPanel current { get; private set; }

	protected override void Awake() {
		base.Awake();
		current = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if (current == this)
			current = null;
	}
}
