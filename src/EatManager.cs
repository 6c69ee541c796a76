/*
 * Holds the food entries set in the inspector and looks them up by name, falling back to the first
 * entry.
 */
using System.Collections.Generic;
using PlayerSetting;
using UnityEngine;
using UnityEngine.EventSystems;

public class EatManager : MonoBehaviour
{
    public static EatManager inst;
    public List<EatData> items = new List<EatData>();

    [System.Serializable]
    public class EatData {
        public string name = string.Empty;
        public int price;
        public float satiety;
        public float experience;
        public Sprite icon;
    }

    private void Awake()
    {
        if (inst == null) inst = this;
    }

    public Sprite GetSprite(string name)
    {
        foreach (var item in items)
        {
            if(item.name == name)
                if(item.icon!=null)
                   return item.icon;
        }
        // Also reached when the named item has no icon; an empty items list throws here.
        return items[0].icon;
    }

    public EatData GetItem(string name) {
        foreach (var item in items) {
            if (item.name == name)
                return item;
        }
        // Unknown names get the first entry instead of null, so callers cannot tell a miss from a
        // match.
        return items[0];
    }

    public List<EatData> GetItems() {
        return items;
    }
}
