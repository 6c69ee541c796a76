/*
 * Lets the player choose between the server save and the local one. Show is a coroutine: it fills
 * both sides with level, money and gems, adds save dates where those texts exist, and shows the
 * panel. It then waits frame by frame until GetData or NoGetData hides the panel and sets
 * isAnswer. Afterwards isLocal holds the choice: false for the server copy, true for the local
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICheckVersionPanel : UIBasePanel
{
    public Text ServelLevel;
    public Text MyLevel;
    public Text ServerDate;
    public Text YouDate;
    bool isAnswer = false;

    public static UICheckVersionPanel inst { get; private set; }
    public bool isLocal = false;
    protected override void Awake()
    {
        base.Awake();
        UICheckVersionPanel.inst = this;
    }
    public IEnumerator Show(GameSave.DataRoot serverData)
    {
        int level = (int)GameSave.GetSaveData(serverData.data, "currentLevel");
        int money = (int)GameSave.GetSaveData(serverData.data, "money");
        int gem = (int)GameSave.GetSaveData(serverData.data, "prem");

        // The saved level gets 1 added before display, so a stored 4 shows as level 5.
        ServelLevel.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("CheckVersionLevel"), level + 1, money, gem);
        MyLevel.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("CheckVersionLevel"), GameSave.inst.currentLevel + 1, GameSave.inst.numMoney, GameSave.inst.numPrem);
        string format = "MM/dd/yyyy HH:mm";

        if (ServerDate != null)
            ServerDate.text = System.DateTime.Parse(serverData.saveDate).ToString(format);
        if (YouDate != null && GameSave.inst.root.saveDate != string.Empty)
            YouDate.text = System.DateTime.Parse(GameSave.inst.root.saveDate).ToString(format);

        ShowSwap();

        isAnswer = false;
        isLocal = true;
        while (!isAnswer)
            yield return 0;

        yield return new WaitForSeconds(1f);
    }

    public void GetData()
    {
        Hide();
        isAnswer = true;
        isLocal = false;
        Debug.Log("Answer server save");
    }
    public void NoGetData()
    {
        Hide();
        isAnswer = true;
        isLocal = true;
        Debug.Log("Answer local save");
    }
}
