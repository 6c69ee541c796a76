/*
 * A pre-level power-up toggle. It locks itself below level 11, shows either the owned count or a
 * buy button, and adds or removes its item type in ItemManager's start items as the toggle
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Exp;

public class UIPowerUp : MonoBehaviour 
{
    public ItemManager.ItemType itemType;
    public Toggle toggle;

    public GameObject textNum;
    public GameObject btnPlus;
    public GameObject lockObj;
    public GameObject icon;

    void Start()
    {
        Refresh(ItemManager.inst.GetCount(itemType));
        // The lock state is set after Refresh, so it decides the first visible state. Setting
        // enabled to false on a locked item runs OnDisable, which stops further PlayerData
        // refreshes.
        var unlock = LevelManager.inst.selectLevel >= 11;
        btnPlus.SetActive(unlock);
        textNum.SetActive(unlock);
        icon.SetActive(unlock);
        lockObj.SetActive(!unlock);
        toggle.interactable = unlock;
        enabled = unlock;
    }

    void OnEnable()
    {
        // Listens under the item type's PlayerData key, so any change to the owned count updates
        // the buttons.
        PlayerData.Register(ItemManager.ItemTypeToStr(itemType), Refresh);
        if(ItemManager.inst != null)
        {
            Refresh(ItemManager.inst.GetCount(itemType));
        }
    }

    void OnDisable()
    {
        PlayerData.Unregister(ItemManager.ItemTypeToStr(itemType), Refresh);
    }

    /// <summary>
    /// A positive count shows the number, and exactly zero shows the plus button. A negative value
    /// would hide both.
    /// </summary>
    void Refresh(float value)
    {
        textNum.SetActive(value > 0);
        btnPlus.SetActive(value == 0);
    }

    public void OnSelect(bool select)
    {
        // Turning the toggle off adds the item to the start items if it can be used. Otherwise the
        // toggle is switched back on and the buy panel opens.
        if(!select)
        {
            if(ItemManager.inst.CanUse(itemType))
            {
                ItemManager.inst.startItems.Add(itemType);
            }
            else
            {
                toggle.isOn = true;
                OnClickBtnPlus();
            }
        }
        else
        {
            ItemManager.inst.startItems.Remove(itemType);
        }
    }

    /// <summary>
    /// The selected item data must be set before Show, because the buy panel reads it in OnShow.
    /// </summary>
    public void OnClickBtnPlus()
    {
        ItemManager.inst.SelectItemData(itemType);
        GameUI.current.PowerUpBuyPanel.Show();
    }
}
