/*
 * One quest row. Depending on completion it shows a run button or a take button, and it lists the
 * crystal reward and item rewards as reward icons. Run opens the quest's tutorial step or girl
 * event and then closes the quest panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuestPanelItem : MonoBehaviour 
{
    private QuestData questData;

    public Text nameQuest;  
    public Transform buttonRun;
    public Transform buttonTake;
    public UIRewardItem prefabReward;
    public Transform context;

	void Start () 
    {
	}

    public void Init(QuestData questData, bool isComplited)
    {
        this.questData = questData;
        nameQuest.text = Localization.GetText(questData.name);
        if(isComplited)
        {
            buttonRun.gameObject.SetActive(false);
            buttonTake.gameObject.SetActive(true);
        }
        else
        {
            buttonRun.gameObject.SetActive(true);
            buttonTake.gameObject.SetActive(false);
        }

        // A crystal reward is listed first, using the gold_crown sprite, and only when it is above
        // zero; item rewards follow in list order with their item icons.
        if(questData.crystal > 0)
        {
            var goldItem = Instantiate<UIRewardItem>(prefabReward, context, false);
            goldItem.Init(questData.crystal.ToString(), SpriteCollection.inst.GetSprite("gold_crown"));
        }

        foreach(var item in questData.rewards)
        {
            var icon = ItemManager.inst.GetItemData(item.item).icon;
            var rewardItem = Instantiate<UIRewardItem>(prefabReward, context, false);
            rewardItem.Init(item.count.ToString(), icon);
        }
    }

    public void ClickRun()
    {
        // The tutorial step wins over the girl event. Only an id equal to string.Empty falls
        // through to the girl event check, and a warning is logged when neither is set.
        if(questData.openTutorialStepId != string.Empty)
        {
            TutorialMan.inst.ShowStepById(questData.openTutorialStepId);
        }
        else if(questData.openGirlEvent.Length > 0)
        {
            Debug.Log("Girl " + questData.openGirlEvent[0]);
            UIMap.current.talkingPanel.Init(questData);
        }
        else
        {
            Debug.LogWarning("Error Opne Event");
        }
        // The quest panel closes on every path, including the warning path.
        UIMap.current.questpanel.Hide();
    }

    public void ClickTake()
    {
        QuestManager.inst.TakeRewards(questData);
    }

}
