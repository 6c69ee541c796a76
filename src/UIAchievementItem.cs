/*
 * Shows one achievement row. Init stores the achievement, sets the icon and localized name, then
 * calls RefreshData, which redraws the description, level markers, progress and claim button from
 * the achievement's current state. The row redraws again on OnEnable and when the owning panel
 * calls Reset, but only once Init has stored data. ButtonClickPickUp claims the current level's
 * reward, advances the achievement's level, adds the crystals to the save, redraws the row and
 * hides the crystal badge for a moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementItem : MonoBehaviour {
	public Image icon;
	public Text nameText;
	public Text descriptionText;
	public Text crystal;
	public Image cupFull;
	public Image cupEmpty;
	public Slider slider;
	public Transform cubs;
	public Text curText;
	public GameObject completeText;
	public Button button;
	

	AchievementsManager.Achievement itemAchiv;

	void OnEnable(){
		if(itemAchiv != null){
			RefreshData();
		}

	}

	public void Init(AchievementsManager.Achievement itemAchiv){
		this.itemAchiv = itemAchiv;

		icon.sprite = itemAchiv.Icon;

		string nameTemp = string.Empty;
		// When no translation exists for the term, the raw term is shown; the description uses the
		// same fallback.
		if(!I2.Loc.LocalizationManager.TryGetTermTranslation(itemAchiv.name, out nameTemp)) {
			nameTemp = itemAchiv.name;
		}
		nameText.text = nameTemp;

		RefreshData();
	}

    public void Reset()
    {
		if (itemAchiv != null) {
			RefreshData();
		}
    }

	void RefreshData(){
		string descText = string.Empty;
		if(!I2.Loc.LocalizationManager.TryGetTermTranslation(itemAchiv.description, out descText)) {
			descText = itemAchiv.description;
		}
		// The description is a format string whose {0} receives the amount needed for the current
		// level.
		descriptionText.text = string.Format(descText, itemAchiv.curLevelData.need);

		int curLevel = itemAchiv.curLevel;

		button.gameObject.SetActive(itemAchiv.isCompleteCur);

		int countLevels = itemAchiv.listAchiv.Count;
		// A marker under cubs is shown only for a level that exists, and its first child is lit
		// only for a level already claimed. With 3 levels and curLevel 2, markers 0 and 1 are lit,
		// marker 2 is shown unlit, and any further markers are hidden.
		for(int i = 0; i < cubs.childCount; i++){
			cubs.GetChild(i).gameObject.SetActive(i < countLevels);
			cubs.GetChild(i).GetChild(0).gameObject.SetActive(i <= curLevel-1);
		}

		if(itemAchiv.isComplete){
			slider.gameObject.SetActive(false);
			crystal.transform.parent.gameObject.SetActive(false);
			completeText.SetActive(true);
		} else {
			completeText.SetActive(false);
			RefreshLevel(itemAchiv.listAchiv[curLevel], itemAchiv.curValue);
		}
	}

	void RefreshLevel(AchievementsManager.AchievementLevel achLevel, int curValue){
		crystal.text = achLevel.crystal.ToString();
		slider.maxValue = achLevel.need;
		slider.value = curValue;
		curText.text = curValue + "/" + achLevel.need;
	}

	public void ButtonClickPickUp(){
		button.gameObject.SetActive(false);

		TutorialMan.inst.Notify(TutorialEvent.AcievementTake);

		// Analytics are sent before curLevel is incremented, so they report the level being
		// claimed and its reward.
		Analitics.SendEvent("AchivComplete", new System.Collections.Generic.Dictionary<string, object>(){
			{"id", itemAchiv.name},
			{"rewardLevel", itemAchiv.curLevel},
			{"reward", itemAchiv.curLevelData.crystal}
		});

		int countPrem = itemAchiv.curLevelData.crystal;

		itemAchiv.curLevel++;
		GameSave.inst.numPrem += countPrem;

		Analitics.SendEvent("ResourceEventSource", new System.Collections.Generic.Dictionary<string, object>(){
			{"achievment", countPrem},
			{"gem", countPrem}
		});

		RefreshData();

		// CancelInvoke drops a ShowCrystal still pending from an earlier claim, so the badge
		// reappears 1.25 seconds after this claim. Once every level is done, the badge stays
		// hidden.
		CancelInvoke();
		crystal.transform.parent.gameObject.SetActive(false);
		if(!itemAchiv.isComplete){
			Invoke("ShowCrystal", 1.25f);
		}
		UIMap.current.mainPanel.AchievmentNotificationCalc();
	}

	void ShowCrystal(){
		crystal.transform.parent.gameObject.SetActive(true);
	}
}
