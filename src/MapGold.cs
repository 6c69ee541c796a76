/*
 * A gold pickup that destroys itself when clicked or after 5 seconds. The stat, the money and the
 * analytics event are sent from OnDestroy, so they follow whichever way the object is destroyed.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using PlayerSetting;
using UnityEngine;

public class MapGold : MonoBehaviour
{
    private void Start()
    {
        // OnCollect is invoked by its name as a string, so renaming the method stops the timed
        // collection.
        Invoke("OnCollect",5f);
    }

    private void OnMouseUpAsButton()
    {
        OnCollect();

    }
    private void OnDestroy()
    {
        GameStatistic.SendVar(StatID.CollectGolden, 1f);
        GameSave.inst.numMoney += GameData.inst.goldCost;
        Analitics.SendEvent("ResourceEventSource", new Dictionary<string, object>
        {
            {"feed", GameData.inst.goldCost},
            {"coins",GameData.inst.goldCost},
        });
    }

    private void OnCollect()
    {
        Destroy(gameObject);
        var p = transform.GetChild(0).transform;
    }
}
