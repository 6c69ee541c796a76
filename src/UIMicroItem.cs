/*
 * One microphone entry. Init shows the device name; clicking stores it as the chosen microphone,
 * closes the list and starts recording.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMicroItem : UIBasePanel {

	public Text microName;		

	public void Init(string micro) {
		microName.text = micro;
	}

	public void OnClick() {
		Debug.Log("ChosenMicro");
		UIMap.current.microphonePanel.Hide();
        VoiceManager.inst.choisenMicrophone = microName.text;
        Hide();

		UIMap.current.recordPanel.microChosen = true;
		UIMap.current.recordPanel.Record();
	}

}
