/*
 * One shop tile. Start picks an icon, fills the cost and unlock text, switches between unlocked
 * and locked states by the saved level, and shows the new-item marker. OnClick opens the item in
 * the map shop and clears that marker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UIShopItem : MonoBehaviour
{

    public ShopDataBase.ItemData itemData;
    public Image icon;
    public Text costText;
    public Text levelText;
    public GameObject activeState;
    public GameObject deactiveState;

    public GameObject notification;


    void Start()
    {
        // An item unlocks once the saved current level reaches its level.
        bool active = GameSave.inst.currentLevel >= itemData.level;


        // Icon order: a named sprite, else a sprite asset, else for locked items a sprite named
        // icon_ plus the item name, else an animated prefab.
        if (itemData.iconName != string.Empty)
        {
            icon.sprite = SpriteCollection.inst.GetSprite(itemData.iconName);
        }
        else if (itemData.Icon is Sprite)
        {
            icon.sprite = itemData.Icon as Sprite;
        }
        else if (!active)
        {
            icon.sprite = SpriteCollection.inst.GetSprite("icon_" + itemData.name);
        }
        else
        {
            icon.enabled = false;

            GameObject anim = Instantiate(itemData.Icon as GameObject);
            anim.transform.SetParent(icon.transform, false);
            anim.GetComponentInChildren<Animator>().enabled = active;

            // Each renderer is clipped to the enclosing content and kept hidden until ShowAnimals
            // turns it on a frame later.
            Renderer[] rends = anim.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer r in rends)
            {
                r.gameObject.AddComponent<ClippableObject>().Content = gameObject.GetComponentInParent<Content>();
                r.enabled = false;
            }

            StartCoroutine(ShowAnimals(rends));

        }
       

        costText.text = itemData.cost.ToString();
        string unlockText = string.Empty;

        if (I2.Loc.LocalizationManager.TryGetTermTranslation("UnlockLevel", out unlockText))
        {
            // Levels are shown one-based: item level 4 reads as unlock at level 5.
            unlockText = string.Format(unlockText, itemData.level + 1);
        }
        else
        {
            unlockText = "Unlock at level " + (itemData.level + 1);
        }

        levelText.text = unlockText;

        activeState.SetActive(active);
        deactiveState.SetActive(!active);

        

        notification.SetActive(itemData.isNew);
        

    }


    public IEnumerator ShowAnimals(Renderer[] renders)
    {
        yield return null;

        foreach (Renderer r in renders)  r.enabled = true;
    }

    public void OnClick()
    {
        UIMapShop.inst.ShowItem(itemData);
        Sounds.inst.ButtonClick();

        // The notification is refreshed from the item after it is marked old.
        itemData.Old();
        notification.SetActive(itemData.isNew);
    }




}
