/*
 * Sorts GameData's quests into four lists using flags in PlayerSetting.Exp.PlayerData. A quest is
 * used once its reward was taken, complited when its close parameter is above zero, waited while a
 * named previous quest is not complete, and noComplited otherwise. Refrash rebuilds all four lists
 * from scratch, fires OnRefrashed and updates the main panel's task notification. TakeRewards pays
 * a quest out, marks it used and refreshes.
 */
using System.Collections.Generic;
using PlayerSetting;
using UnityEngine;
using UnityEngine.Events;

public class QuestManager : MonoBehaviour
{
    public List<QuestData> noComplited;
    public List<QuestData> complited;
    public List<QuestData> waited;
    /// <summary>
    /// used is never created in Start, so it must be set in the inspector.
    /// </summary>
    public List<QuestData> used;
    public static QuestManager inst;
    public UnityAction OnRefrashed = () => { };

    public void Awake()
    {
        if (inst == null)
            inst = this;
    }

    public void Start()
    {
        noComplited = new List<QuestData>();
        complited = new List<QuestData>();
        waited = new List<QuestData>();

        Refrash();
    }

    public void Refrash()
    {
        noComplited.Clear();
        complited.Clear();
        waited.Clear();
        used.Clear();

        foreach (var data in GameData.inst.listQuestData)
        {
            // Used takes precedence: a quest whose reward was taken is never listed as complited,
            // even though its close parameter stays set.
            if (!CheckUsed(data.closeDataParametr))
            {
                if (CheckComplited(data.closeDataParametr))
                    complited.Add(data);
                else
                {
                    // An empty prewQuestName means there is no prerequisite. Otherwise the name is
                    // looked up as a close parameter, so it must match the previous quest's
                    // closeDataParametr.
                    if (data.prewQuestName != string.Empty && PrevQuestIsComplited(data.prewQuestName) == false)
                        waited.Add(data);
                    else noComplited.Add(data);
                }
            }
            else used.Add(data);
        }

        OnRefrashed();
        UIMap.current.mainPanel.TaskNotificationCalc();
    }

    public bool CheckComplited(string closeDataParametr)
    {
        return PlayerSetting.Exp.PlayerData.GetInt(closeDataParametr) > 0;
    }

    bool CheckUsed(string closeDataParametr)
    {
        return PlayerSetting.Exp.PlayerData.GetInt(closeDataParametr + "_used") > 0;
    }

    void SetUsed(string closeDataParametr)
    {
        // The used flag is a separate key, the close parameter with _used appended, so completion
        // and reward state are tracked independently.
        PlayerSetting.Exp.PlayerData.Set(closeDataParametr + "_used", 1f);
    }

    bool PrevQuestIsComplited(string prewQuestId)
    {
        return CheckComplited(prewQuestId);
    }

    public void TakeRewards(QuestData data)
    {
        data.Old();
        foreach (var item in data.rewards)
        {
            ItemManager.inst.AddItem(item.item, item.count);
        }

        if (data.crystal > 0)
            GameSave.inst.numPrem += data.crystal;

        SetUsed(data.closeDataParametr);
        Refrash();
        UIMap.current.mainPanel.TaskNotificationCalc();

    }
}
