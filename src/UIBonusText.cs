/*
 * Sets the tracked data name from itemType before the base OnEnable uses it.
 */
using UnityEngine;

public class UIBonusText : UIPlayerDataText
{
    public ItemManager.ItemType itemType;

    protected override void OnEnable()
    {
        dataName = ItemManager.ItemTypeToStr(itemType);
        base.OnEnable();
    }
}
