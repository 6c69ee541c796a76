/*
 * Lists microphone devices. Each show destroys the previous entries, then instantiates one
 * UIMicroItem per device under content.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMicrophonePanel : UIBasePanel {

	public Transform content;
	public UIMicroItem prefab;
	public List<UIMicroItem> microphones = new List<UIMicroItem>();


	protected override void OnShow() {
		base.OnShow();
		ShowChoseMicrophone();
	}

	protected override void OnHide() {
		base.OnHide();
	}

	public void ShowChoseMicrophone() {
		CleanMicroList();

		foreach (var item in Microphone.devices)
		{
			// Passing false keeps the prefab's local layout under content.
			var component = Instantiate(prefab, content, false);
			component.Init(item);
			microphones.Add(component);
		}
		

	}

	/// <summary>
	/// Destroying and then clearing keeps the list matched to the shown entries, so repeated shows
	/// do not stack duplicates.
	/// </summary>
	private void CleanMicroList(){
		for (int i = 0; i < microphones.Count; i++)
			Destroy(microphones[i].gameObject);
		microphones.Clear();
	}
}
