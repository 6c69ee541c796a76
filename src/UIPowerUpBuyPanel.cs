/*
 * Buy dialog for the power-up chosen in UIPowerUp. It reads ItemManager's selected item when
 * shown, pauses the level while open and unpauses it on hide. A successful purchase spends premium
 * currency for three items and sends two analytics events.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UIPowerUpBuyPanel : UIBasePanel 
{
    public Text textCost;
    public Text textName;
    public Text textDesc;
    public Image icon;

    ItemManager.ItemData itemData;

    protected override void OnShow()
    {
        base.OnShow();
        Level.current.Pause(true);
        itemData = ItemManager.inst.selectItemData;
        if(itemData != null)
        {
            string translation;
            // Name and description are used as localization terms; when a term has no translation,
            // the raw text is shown.
            if(LocalizationManager.TryGetTermTranslation(itemData.name, out translation))
            {
                textName.text = translation;
            }
            else
            {
                textName.text = itemData.name;
            }
            if(LocalizationManager.TryGetTermTranslation(itemData.desc, out translation))
            {
                textDesc.text = translation;
            }
            else
            {
                textDesc.text = itemData.desc;
            }

            icon.sprite = itemData.icon;
            textCost.text = itemData.price.ToString();
        }
    }

    protected override void OnHide()
    {
        base.OnHide();
        Level.current.Pause(false);
    }

    public void OnClickBuyBtn()
    {
        // A null itemData or a failed spend opens the crystal panel. Hide goes through OnHide,
        // which unpauses the level.
        if(itemData != null && GameSave.inst.TrySpendPrem(itemData.price))
        {
            ItemManager.inst.AddItem(itemData.type, 3);
            Hide();

            string name = "ResourceEventSink";

            var param = new Dictionary<string, object>();
            // With a price of 30, the first event carries Powerup<type> = 30 and gem = 30; the
            // second carries the item type and the current level.
            param.Add("Powerup" + itemData.type.ToString(), itemData.price);
            param.Add("gem", itemData.price);
            Analitics.SendEvent(name, param);

            name = "BonusBay";
            param = new Dictionary<string, object>();
            param.Add("type", itemData.type);
            param.Add("lvl", GameSave.inst.currentLevel);
            Analitics.SendEvent(name, param);
        }
        else
        {
            UICrystalPanel.current.ShowNext();
        }
    }
}
