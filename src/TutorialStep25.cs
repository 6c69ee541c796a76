using UnityEngine;

public class TutorialStep25 : MonoBehaviour {
	private void Start () {
		var rect = transform as RectTransform;
		var scale = Object.FindObjectOfType<GameField>().transform.localScale.x;

		// Scales relative to a field scale of 1.41; for example, a field scale of 1.2 gives 0.79.
		rect.localScale = Vector3.one * (1 + scale - 1.41f);
		// The offset is scaled too, so the element stays aligned with the scaled field.
		rect.anchoredPosition *= rect.localScale.x;
	}
}
