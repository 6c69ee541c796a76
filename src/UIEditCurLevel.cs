/*
 * An input field that shows the saved current level and writes an edited value back to the save.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEditCurLevel : MonoBehaviour {
	InputField input;

	// Use this for initialization
	void Start () {
		this.input = GetComponent<InputField> ();

		input.text = GameSave.inst.currentLevel.ToString ();
	}

	public void OnEndEdit(string str){
		// int.Parse throws on non-numeric text, so the save is skipped.
		GameSave.inst.currentLevel = int.Parse (str);
		GameSave.inst.Save ();
	}
}
