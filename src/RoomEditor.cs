/*
 * Shows purchasable room items in their bought state and opens them for editing. Each EditorItem
 * has image variants, and the count stored in Exp.PlayerData under its name picks which variant is
 * visible; edit buttons appear once enough items are bought. StartEdit hands the item to the map's
 * room editor panel and hides the editing controls until the next Refrash.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomEditor : MonoBehaviour {

    public GameObject editorButton;

    [Serializable]
    public class Item
    {
        public Image image;
        public GameObject shadow;
    }

    [Serializable]
    public class EditorItem
    {
        public string itemName;
        public int unlockLevel = 1;
        public int unlockCount;
        public int price = 100;
        public int exp = 100;
        public Text unlockLevelText;
        public GameObject editButtons;
        public Item[] items;
    }

    public List<EditorItem> items = new List<EditorItem>();

    public void OnEnable()
    {
        Refrash();
    }

    /// <summary>
    /// Makes every variant except index 0 clickable; each button opens its own item, since the
    /// foreach variable is captured per iteration.
    /// </summary>
    public void Start()
    {
        foreach (var item in items)
        {
            for (int i = 1; i < item.items.Length; i++)
            {
                Button bt = item.items[i].image.gameObject.AddComponent<Button>();
                if (bt != null)
                {
                    bt.onClick.AddListener(() =>
                    {
                        this.StartEdit(item.itemName);
                    });
                }
            }

        }
    }

    /// <summary>
    /// bought counts owned items in list order up to and including the current one. E.g. A count 1,
    /// B count 0, C count 2 with unlockCount 2 on C: bought reaches 2 at C, so C shows its buttons.
    /// </summary>
    public void Refrash()
    {
        int bought = 0;
        if (editorButton != null)
        {
            editorButton.SetActive(true);
        }

        foreach (var item in items)
        {
            if (item.unlockLevelText != null)
            {
                item.unlockLevelText.text = item.unlockLevel.ToString();
            }
            int count = Exp.PlayerData.GetInt(item.itemName);
            if (count > 0)
            {
                bought++;
            }
            // An item may have no edit buttons.
            if (item.editButtons && bought >= item.unlockCount)
            {
                item.editButtons.SetActive(true);
            }
            else if (item.editButtons)
            {
                item.editButtons.SetActive(false);
            }
            this.Select(item, count);
        }
    }

    /// <summary>
    /// Shows only the variant at index count with its shadow; a count at or beyond the array length
    /// hides them all.
    /// </summary>
    public void Select(EditorItem item, int count)
    {
        for (int i = 0; i < item.items.Length; i++)
        {
            if (i == count)
            {
                if (item.items[i].image != null)
                {
                    item.items[i].image.gameObject.SetActive(true);
                }
                if (item.items[i].shadow != null)
                {
                    item.items[i].shadow.gameObject.SetActive(true);
                }
            }
            else
            {
                if (item.items[i].image != null)
                {
                    item.items[i].image.gameObject.SetActive(false);
                }
                if (item.items[i].shadow != null)
                {
                    item.items[i].shadow.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// An unknown name logs an error and opens nothing, but the buttons are still hidden.
    /// </summary>
    public void StartEdit(string itemName)
    {
        var editItem = GetItemByName(itemName);
        if (editItem != null)
        {
            UIMap.current.roomEditorPanel.ShowEdit(editItem, this);
        }
        if (editorButton != null)
        {
            editorButton.SetActive(false);
        }
        foreach (var item in items)
        {
            if (item.editButtons)
                item.editButtons.SetActive(false);
        }
    }

    EditorItem GetItemByName(string name)
    {
        foreach (var item in items)
        {
            if (item.itemName == name)
            {
                return item;
            }
        }
        Debug.LogError("Editor Room Panel no item by name: " + name);
        return null;
    }
}
