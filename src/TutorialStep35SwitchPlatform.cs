using UnityEngine;

public class TutorialStep35SwitchPlatform : MonoBehaviour {
	public GameObject WebGL;
	public GameObject Mobile;

	private void Awake () {
		WebGL.SetActive(false);
		Mobile.SetActive(false);
	}

	private void Start () {
		// The mobile variant is always the one shown.
		Mobile.SetActive(true);
	}
}
