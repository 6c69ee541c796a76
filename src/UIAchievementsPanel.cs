/*
 * Builds the achievement list once by cloning the first child of content for each achievement and
 * then destroying that template. Each time the panel is shown, it refreshes the rows it finds.
 * OnTakeAchiv plays a crystal effect at a given row's badge.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIAchievementsPanel : UIBasePanel {
	public Transform content;
	public Transform crystalFx;

	void Start () {
		UIAchievementItem copyItem = content.GetChild(0).GetComponent<UIAchievementItem>();

		List<AchievementsManager.Achievement> achievments = AchievementsManager.inst.GetItems();
		foreach(AchievementsManager.Achievement itemAch in achievments){
			UIAchievementItem achItem = Object.Instantiate<UIAchievementItem>(copyItem);
			achItem.transform.SetParent (content, false);
			achItem.Init (itemAch);
		}

		Destroy(copyItem.gameObject);
	}

	protected override void OnShow ()
	{
		base.OnShow ();

		// GetComponentsInChildren without arguments skips inactive rows, which refresh through
		// their own OnEnable instead.
		UIAchievementItem[] items = content.GetComponentsInChildren<UIAchievementItem>();
		foreach(UIAchievementItem item in items){
			item.Reset ();
		}
	}

	public void OnTakeAchiv(UIAchievementItem item){
		crystalFx.gameObject.SetActive(false);
		// Turning the effect off and on restarts it. The label copies the row's crystal text, so
		// "5" becomes "+5".
		crystalFx.gameObject.SetActive(true);
		crystalFx.position = item.crystal.transform.parent.position;
		crystalFx.GetComponentInChildren<Text>().text = "+" + item.crystal.GetComponentInChildren<Text>().text;
	}
}
