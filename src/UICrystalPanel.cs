/*
 * Builds the crystal shop list. Awake copies count, price, payment id and dollar price from
 * GameData's list into items by position, numbering each entry by its index. Start clones the
 * first child of contant once per item, fills each clone with Init and then destroys that
 * template. Each time the panel shows, it sends an OpenShop analytics event with the current level
 * and refreshes every item's local price.
 */
using System;
using UnityEngine;

public class UICrystalPanel : UIBasePanel
{
    [Serializable]
    public class CrystalData
    {
        public int id;
        public int count;
        public string paymentId;
        public string price;
        public string priceDollar;
        public Sprite pic;
    }

    public Transform contant;
    public System.Collections.Generic.List<CrystalData> items = new System.Collections.Generic.List<CrystalData>();

    public static UICrystalPanel current { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        current = this;

        if (GameData.inst)
        {
            for (int i = 0; i < GameData.inst.listCrystalData.Count; i++)
            {
                var item = items[i];
                var data = GameData.inst.listCrystalData[i];
                item.count = data.count;
                item.price = data.price;
                item.paymentId = data.paymentId;
                item.priceDollar = data.priceDollar;
                // The id is the list index, which UICrystalItem uses both to look up its price and
                // to buy.
                item.id = i;
            }
        }
    }

    protected override void OnShow()
    {
        base.OnShow();

        var dict = new System.Collections.Generic.Dictionary<string, object>();
        dict.Add("lvl", GameSave.inst.currentLevel);
        Analitics.SendEvent("OpenShop", dict);

        try
        {
            var crystalItems = contant.GetComponentsInChildren<UICrystalItem>();
            foreach (var item in crystalItems)
            {
                item.RefreshLoc();
            }
        }
        catch
        {
            Debug.LogError("UICrystalPanel.OnShow");
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (current == this)
            current = null;
    }

    private void Start()
    {
        var prefab = contant.GetChild(0).GetComponent<UICrystalItem>();

        foreach (var item in items)
        {
            var crystalItem = Instantiate(prefab);
            crystalItem.Init(item.count, item.pic, item.paymentId, item.priceDollar, item.id);
            crystalItem.transform.SetParent(contant, false);
        }
        // The template is removed only after all clones are made, so it does not stay in the list.
        Destroy(prefab.gameObject);
    }

    public void PlayBayCrystalsSfx()
    {
        GameSounds.BayCrystals();
    }
}
