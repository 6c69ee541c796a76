/*
 * Drives one power-up toggle. Switching it on selects the item if it can be used; otherwise it
 * opens the purchase panel and switches the toggle back off. The count text and plus button follow
 * the player's stored count for this item through Refresh. Every use of any bonus turns this
 * toggle off, because OnUseBonus carries no item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBonus : MonoBehaviour 
{
    public ItemManager.ItemType itemType;

	[HideInInspector]
	public Toggle toggle;

    public GameObject btnPlus;
    public GameObject textNum;
    Text _textCount;

    public Text priceCount;

    // Use this for initialization
    void Start () 
    {
		toggle = GetComponent<Toggle>();
        _textCount = textNum.GetComponentInChildren<Text>();
        // These subscriptions are undone in OnDestroy, so they last while the object is hidden
        // and shown again.
        ItemManager.inst.OnUseBonus += OnUseBonus;
        // Refresh receives the stored count for this item's key whenever that count changes.
        Exp.PlayerData.Register(ItemManager.ItemTypeToStr(itemType), Refresh);

        Refresh(ItemManager.inst.GetCount(itemType));


        // priceCount is optional; without it, no price is shown.
        if (priceCount != null)
        {
            priceCount.text = ItemManager.inst.GetItemData(itemType).price.ToString();
        }
    }

    void OnDestroy()
    {
        ItemManager.inst.OnUseBonus -= OnUseBonus;
        Exp.PlayerData.Unregister(ItemManager.ItemTypeToStr(itemType), Refresh);
    }

    public void OnValueChange(bool value)
    {
		if ( value )
        {
            if (ItemManager.inst.CanUse(itemType))
            {
                ItemManager.inst.selectItem = itemType;
            }
            else
            {
                OnClickBtnPlus();
				// Setting isOn raises the toggle's change event again. When that event is wired to
				// OnValueChange, it also clears the selection.
				toggle.isOn = false;
            }
		}
		else
        {
			ItemManager.inst.selectItem = ItemManager.ItemType.None;
		}
	}

	public void OnClickBtnPlus()
    {
        ItemManager.inst.SelectItemData(itemType);
        GameUI.current.PowerUpBuyPanel.Show();
    }

    void OnUseBonus()
    {
        if (AnimationController.inst != null)
            AnimationController.inst.PlayApplauseInGame();

		toggle.isOn = false;
    }

	void Refresh(float value){
		// The count shows only when it is positive, and the plus button only when it is exactly
		// zero.
		textNum.SetActive(value > 0);
		btnPlus.SetActive(value == 0);
		_textCount.text = value.ToString ();
	}
}
