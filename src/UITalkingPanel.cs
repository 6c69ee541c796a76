/*
 * Shows the quest's first opening line. On OK it opens the eating or training room editor that
 * lists an item named after the quest, then hides.
 */
using UnityEngine;
using UnityEngine.UI;


public class UITalkingPanel : UIBasePanel
{

    public Text talkingText;
    QuestData questData;

    public void Init(QuestData qd)
    {
        talkingText.text = Localization.GetText(qd.openGirlEvent[0]);
        questData = qd;

        Show();
    }

    public void ClickOk()
    {
        RoomEditor eatEditor = UIEatPanel.inst.transform.GetComponent<RoomEditor>();

        // Every matching item triggers Show and StartEdit, so a name found in both editors opens
        // both panels.
        foreach (var it in eatEditor.items)
        if (it.itemName == questData.name)
        {
            UIEatPanel.inst.Show();
            eatEditor.StartEdit( questData.name );
        }


        RoomEditor trainEditor = UITrainingPanel.inst.transform.GetComponent<RoomEditor>();

        foreach (var it in trainEditor.items)
        if (it.itemName == questData.name)
        {

            UITrainingPanel.inst.Show();
            trainEditor.StartEdit(questData.name);
        }  
    
        Hide();
    }



}
