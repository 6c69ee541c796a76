/*
 * A map level button. It takes its index from the number in its object name's parentheses and
 * hides itself past the level count. Only the current level becomes clickable, and it also shows
 * the current marker and the shine.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMapLevel: MonoBehaviour {
	public GameObject current;
	public GameObject disabled;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public GameObject shane;
	public Text numLabel;
	public bool enabledLevel;
	public int indexLevel = -1;

	private void Start() { 
		string name = gameObject.name;
		var parts = name.Split(new char[] {'(',')'});
		// For example, the name "Level (4)" splits into "Level ", "4" and "", so the index is 4
		// and the label shows 5.
		indexLevel = int.Parse(parts[1]);
		disabled.SetActive(true);
		current.SetActive(false);
		star1.SetActive(false);
		star2.SetActive(false);
		star3.SetActive(false);
		shane.SetActive(false);
		if (indexLevel >= LevelManager.inst.GetLevelsCount(0)) {
			numLabel.text = (indexLevel + 1).ToString();
			gameObject.SetActive(false);
		} else {
			numLabel.text = (indexLevel + 1).ToString();

			var isCurrent = GameSave.inst.currentLevel == indexLevel;
			if (isCurrent) {
				disabled.SetActive(false);
				shane.SetActive(true);
				current.SetActive(true);
			}
			enabledLevel = isCurrent;
		}
	}

	public void OnClick() {
		if (enabledLevel)
			UIMap.current.SelectLevel(indexLevel);
	}
}
