/*
 * Manages consumable power-up items. Counts are kept in PlayerData under "item_<Type>" keys, and
 * the descriptions come from a serialized list. UseBonus applies a single item to the live board
 * during play. UseStartBonuses applies the items chosen in startItems before a level and then
 * empties that set. Every item use goes through IncBonus, which reports a statistic, lowers the
 * stored count by one and tells the OnUseBonus listeners. The board is found through the
 * "GameField" object on each call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Match3;

public class ItemManager : MonoBehaviour
{
    public static ItemManager inst { get; private set; }

    [Serializable]
    public class ItemData
    {
        public string name;
        public ItemType type;
        public int price;
        public string desc;
        public Sprite icon;
    }

    public enum ItemType 
    { 
        Steps,
        Twist,
        Mix,
        Bomb1,
        Bomb2,
        Super,
        Del,
        Cross,
        Swap,
        Broom,
        None
    }

    /// <summary>
    /// Items picked before a level; UseStartBonuses consumes and clears them.
    /// </summary>
    public HashSet<ItemType> startItems = new HashSet<ItemType>();
    public ItemType selectItem = ItemType.None;


    [HideInInspector]
    public ItemData selectItemData;

    [SerializeField]
    List<ItemData> itemsData = new List<ItemData>();

    public event Action OnUseBonus;

    Match3Logic GetM3Logic()
    {
        GameObject go = GameObject.Find("GameField");
        if (go != null)
            return go.GetComponent<Match3Logic>();

        return null;
    }

    void Awake()
    {
        if (inst != null) return;
        inst = this;

        selectItem = ItemType.None;
    }


    /// <summary>
    /// Only price is copied, matched by name. New entries with no matching name are ignored, and no
    /// entries are added.
    /// </summary>
    public void ApplyItems(List<ItemData> items)
    {
        foreach (var newItem in items)
        {
            foreach(var oldItem in itemsData)
            {
                if (newItem.name == oldItem.name)
                {
                    oldItem.price = newItem.price;
                    break;
                }
            }
        }
    }


    public bool UseBonus(ItemType type)
    {
        // A type with a stored count of zero or less is rejected, and nothing is consumed.
        if (!CanUse(type)) return false;

        switch (type)
        {
            case ItemType.Steps:
                // Steps raises the main requirement's needVal of the current level by 3.
                Level.current.mainReq.needVal += 3;
                break;
            case ItemType.Twist:
                GetM3Logic().AddRandomBonus(Jewel.BonusType.None);
                break;
            case ItemType.Mix:
                // If shuffling fails, the method returns before IncBonus, so the item is kept.
                if (!GetM3Logic().MixField()) return false;
                break;
        }
        // Types with no case above, such as Bomb or Cross, are only counted and consumed here.
        IncBonus(type);
        return true;
    }

    public void SelectItemData(ItemType itemType)
    {
        selectItemData = GetItemData(itemType);
    }

    public ItemData GetItemData(ItemType itemType)
    {
        foreach (var itemData in itemsData)
        {
            if (itemType == itemData.type)
                return itemData;
        }
        return null;
    }

    public void UseStartBonuses()
    {
        // Three or more chosen start items also raise the UseAllPowerUps stat.
        if (startItems.Count >= 3)
        {
            GameStatistic.SendVar(StatID.UseAllPowerUps);
        }
        foreach (var val in inst.startItems)
        {
            // Chosen items the player owns none of are skipped and not consumed.
            if (!CanUse(val)) continue;


            switch (val)
            {
                case ItemType.Super:
                    GetM3Logic().AddRandomBonus(Jewel.BonusType.Super);
                    break;
                // Each start item puts the jewel bonuses listed in its case on random board cells.
                case ItemType.Bomb1:
                    GetM3Logic().AddRandomBonus(Jewel.BonusType.Bomb2);
                    break;
                case ItemType.Bomb2:
                    GetM3Logic().AddRandomBonus(Jewel.BonusType.Super);
                    GetM3Logic().AddRandomBonus(Jewel.BonusType.Bomb3);
                    break;
            }
            IncBonus(val);
        }
        // Cleared even when some items were skipped, so a choice never carries over to the next
        // call.
        inst.startItems.Clear();
    }

    public bool CanUse(ItemType type)
    {
        return GetCount(type) > 0;
    }

    public int GetCount(ItemType type)
    {
        return Exp.PlayerData.GetInt(ItemTypeToStr(type));
    }

    /// <summary>
    /// Consumes the selected item once and resets the selection; with nothing selected it does
    /// nothing.
    /// </summary>
    public void IncSelectBonus()
    {
        if (selectItem != ItemType.None)
        {
            IncBonus(selectItem);
            selectItem = ItemType.None;
        }
    }

    /// <summary>
    /// Lowers the stored count by one without checking it, so callers check with CanUse first. The
    /// analytics event is sent only when at least one OnUseBonus listener is attached.
    /// </summary>
    public void IncBonus(ItemType type)
    {
        GameStatistic.inst.SendVar("item_" + type, 1);
        Exp.PlayerData.Set(ItemTypeToStr(type), GetCount(type) - 1);

        if (OnUseBonus != null)
        {
            OnUseBonus();
            Analitics.SendEvent("UseBonus", 
                new Dictionary<string, object>() { 
                    { "type", type.ToString()},
                    { "lvl", GameSave.inst.currentLevel } 
                }
            );
        }
    }

    public void AddItem(ItemType itemType, int count = 1)
    {
        Exp.PlayerData.Set(ItemTypeToStr(itemType), GetCount(itemType) + count);
    }

    public static string ItemTypeToStr(ItemType type)
    {
        return "item_"+type.ToString();
    }

    public static ItemType StrToItemType(string str)
    {
        // Enum.Parse throws on a string that is not an ItemType name.
        return (ItemType)System.Enum.Parse(typeof(ItemType), str);
    }
}
