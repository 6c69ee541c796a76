/*
 * Keeps the shop items set in the inspector and indexes them by prefab name for lookups. On Awake
 * it overwrites each item's level, beauty and cost with the GameData entry that has the same item
 * name. ItemData keeps a per-item new marker in PlayerPrefs, and GetItems returns the items of one
 * type sorted by level. Only the first instance becomes inst, and it clears inst again when
 * destroyed.
 */
using System;
using System.Collections.Generic;
using PlayerSetting;
using UnityEngine;

public class ShopDataBase : MonoBehaviour
{
    [Serializable]
    public enum ShopItemType
    {
        Editor,
        Animal,
        Building,
        Decor
    }

    [Serializable]
    public class ItemData
    {
        public ShopItemType type;

        public string name = string.Empty;

        public string description = string.Empty;

        public int beauty;

        public int cost;

        public int level;

        public GameObject Prefab;

        public UnityEngine.Object Icon;

        public string iconName = string.Empty;

        public Transform trans;

        public void New()
        {
            // The marker key is New followed by the item name, so two items with the same name
            // share one marker.
            PlayerPrefs.SetInt("New" + name, 1);
        }

        public bool isNew
        {
            get
            {
                // Items that were never marked default to 0 and read as not new.
                return PlayerPrefs.GetInt("New" + name, 0) > 0;
            }
        }

        public void Old()
        {
            PlayerPrefs.SetInt("New" + name, 0);
        }
    }

    private Dictionary<string, ItemData> _dicItems = new Dictionary<string, ItemData>();

    public static ShopDataBase inst { get; private set; }

    public List<ItemData> _items;

    void Awake()
    {
        // A second instance returns before filling its dictionary, so its own lookups always
        // return null.
        if (inst != null)
            return;
        inst = this;

        var oldData = new Dictionary<string, ItemData>();

        foreach (ItemData item in _items)
        {
            // Dictionary.Add throws on a repeated key, so prefab names and item names must each be
            // unique; an item without a Prefab also throws here.
            _dicItems.Add(item.Prefab.name, item);

            oldData.Add(item.name, item);
        }

        // GameData values are applied only when GameData.inst already exists at this Awake.
        if (GameData.inst)
        {
            foreach (var item in GameData.inst.listShopItemData)
            {
                ItemData data;
                // Matched by item name, not prefab name; GameData entries with no matching item
                // are ignored.
                if (oldData.TryGetValue(item.name, out data))
                {
                    data.level = item.level;
                    data.beauty = item.beauty;
                    data.cost = item.cost;
                }
            }
        }
    }


    public GameObject GetPrefab(string namePrefab)
    {
        ItemData item = GetItem(namePrefab);
        return item != null ? item.Prefab : null;
    }

    public ItemData GetItem(string namePrefab)
    {
        ItemData item;

        // An unknown prefab name yields null, which GetPrefab passes on as null and ContainsPrefab
        // as false.
        if (_dicItems.TryGetValue(namePrefab, out item))
            return item;

        return null;
    }

    public bool ContainsPrefab(string namePrefab)
    {
        return GetPrefab(namePrefab) != null;
    }

    void OnDestroy()
    {
        if (inst == this)
            inst = null;
    }

    public List<ItemData> GetItems(ShopItemType type)
    {
        var list = new List<ItemData>();
        foreach (ItemData item in _items)
        {
            if (item.type == type)
            {
                list.Add(item);
            }
        }
        // List.Sort is not stable, so items with equal levels may come back in any order.
        list.Sort(SortItemsFun);

        return list;
    }

    public List<ItemData> GetAllItems()
    {
        var balance = PlayerSetting.Exp.PlayerData.Get("money");
        var list = new List<ItemData>();
        foreach (ShopItemType type in Enum.GetValues(typeof(ShopItemType)))
        {
            // Editor and Animal types are skipped; each remaining item is checked against the
            // current level and the money balance.
            if (type == ShopItemType.Editor || type == ShopItemType.Animal) continue;
            foreach (ItemData item in _items)
            {
                if (item.type != type) continue;
                if (GameSave.inst.currentLevel < item.level) continue;
                if (balance < item.cost) continue;
            }
        }
        return list;
    }

    public static int SortItemsFun(ItemData item0, ItemData item1)
    {
        // Compares only level; for example, levels 1 and 3 give -1, which puts the level 1 item
        // first.
        return item0.level.CompareTo(item1.level);
    }
}
