/*
 * A language picker that exposes its live instance as current. On Start it switches on the Toggle
 * of the group child whose name equals the saved language.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UILanguagePanel: UIBasePanel {
	public static UILanguagePanel current { get; private set; }
	
	public Transform group;

	protected override void Awake() {
		base.Awake();
		current = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if (this == current)
			current = null;
	}
	void Start() {
		foreach (Transform child in group) {
			if (child.name == GameSave.inst.language) {
				child.GetComponent<Toggle>().isOn = true;
				break;
			}
		}
	}
}
