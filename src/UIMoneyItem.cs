/*
 * A shop entry that trades crystals for coins. Init stores the coin count and parses the price
 * string as the crystal cost. Clicking spends that cost for the coins, or opens the crystal panel
 * when the spend fails.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMoneyItem : MonoBehaviour {
    public Text txtCount;
    public Text txtPrice;
    public Image imgIcon;

    int money;
    int crystal;

    public void Init(int count,string price , Sprite icon) {
        money = count;
        // The price must be an integer string, because int.Parse throws on anything else; the same
        // string is also shown as the label.
        crystal = int.Parse(price);
        txtCount.text = count.ToString();
        txtPrice.text = price;

        if (icon != null)
        {
            imgIcon.sprite = icon;
        }
    }
    
    public void OnClick() {
        if (GameSave.inst.TrySpendPrem(crystal))
        {
            GameSave.inst.numMoney += money;
          
        }
        else
            UICrystalPanel.current.ShowNext();
    }
}
