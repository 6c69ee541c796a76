/*
 * Gives random localized lines for each dialog event. Awake indexes the serialized TextData
 * entries by event, and GetText picks one term id, translates it and inserts the player name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class DialogMan : MonoBehaviour {
	[SerializeField]
	private List<TextData> textData = new List<TextData>();

	public static DialogMan inst { get; private set; }

	[Serializable]
	private class TextData {
		public string name = string.Empty;
		public DialogEvent eventID = DialogEvent.OtherDialogAnimal;
		public List<string> list = new List<string>();
	}

	private Dictionary<DialogEvent, List<string>> _dicEvents = new Dictionary<DialogEvent, List<string>>();

	private static List<string> _listHelper = new List<string>();

	private void Awake() {
		// Only the first instance registers and builds the dictionary. Two entries with the same
		// eventID make Add throw.
		if (inst != null) return;
		inst = this;
		
		// init dictinary
		foreach (var data in textData) {
			_dicEvents.Add(data.eventID, data.list);
		}
	}

	public List<string> GetTextList(DialogEvent dialogEvent) {
		List<string> list;
		if (_dicEvents.TryGetValue(dialogEvent, out list)) return list;
		// Unknown events get one shared empty list, so callers must not add to it.
		return _listHelper;
	}

	public string GetText(DialogEvent dialogEvent) {
		var list = GetTextList(dialogEvent);
		if (list.Count > 0) {
			string res = string.Empty;
			// The int overload of Range excludes the max, so indices run from 0 to Count-1.
			string id = list[UnityEngine.Random.Range(0, list.Count)];
			if (!I2.Loc.LocalizationManager.TryGetTermTranslation(id, out res)) {
				res = id;
			}
			return string.Format(res, GameSave.inst.playerName);
		}
		// When there are no lines, the enum name is shown instead.
		return dialogEvent.ToString();
	}
}
