/*
 * Keeps the Image enabled only while this object is enabled. inst points at the most recently
 * awakened instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchPanel : MonoBehaviour {
	private Image collider;

	public static TouchPanel inst { get; private set; }

	private void Awake () {
		inst = this;
		collider = GetComponent<Image>();
	}

	private void OnEnable () {
		if (collider) collider.enabled = true;
	}

	private void OnDisable () {
		if (collider) collider.enabled = false;
	}
}
