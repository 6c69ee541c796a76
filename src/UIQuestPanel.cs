/*
 * Quest list panel that rebuilds its rows on every show and every time QuestManager reports a
 * refresh. Completed quests are listed first, followed by open ones.
 */
using UnityEngine;

public class UIQuestPanel : UIBasePanel 
{
    public Transform contant;

    public UIQuestPanelItem prefab;

    private void OnEnable()
    {
        // OnShow is used as the refresh handler, so a quest refresh rebuilds the list even while
        // the panel is not being shown.
        QuestManager.inst.OnRefrashed += OnShow;  
    }

    private void OnDisable()
    {
        QuestManager.inst.OnRefrashed -= OnShow;
    }

    protected override void OnShow()
    {
        base.OnShow();
        foreach(Transform child in contant.transform) 
        {
            // Destroy is deferred to the end of the frame, so removing children while looping over
            // the transform does not disturb the loop.
            Destroy(child.gameObject);
        }
        foreach(var data in QuestManager.inst.complited)
        {
            CreatePanelItem(data, true);
        }
        foreach(var data in QuestManager.inst.noComplited)
        {
            CreatePanelItem(data, false);
        }
        
    }

    private void CreatePanelItem(QuestData data, bool isComplited)
    {
        var item = Instantiate<UIQuestPanelItem>(prefab, contant, false);
        item.Init(data, isComplited);
    }
}
