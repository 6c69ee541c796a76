/*
 * Cloud transition overlay. Start plays the opening animation, and Close brings the clouds back
 * over the screen with a refreshed hint text.
 */
using UnityEngine;

public class CloudsMenager : MonoBehaviour {
	public Animator animator;
	public UICloudsHint hint;

	private void Start() {
		Open();
	}

	public void Close() {
		// Cancels a pending Disable from Open, which would otherwise hide the clouds 0.8 s into
		// closing.
		CancelInvoke(nameof(Disable));
		hint.RefreshText();
		animator.gameObject.SetActive(true);
		hint.gameObject.SetActive(true);
		animator.Play("Close");
		GameSounds.CloudClose();
	}

	public void Open() {	
		animator.gameObject.SetActive(true);
		hint.gameObject.SetActive(false);
		animator.Play("Open");
		Invoke(nameof(Disable), 0.8f);
		GameSounds.CloudOpen();
	}

	void Disable() {
		animator.gameObject.SetActive(false);
		hint.RefreshText();
	}
}
