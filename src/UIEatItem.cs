/*
 * A shop row for one food. It shows the icon and price. On buy it spends the money and passes the
 * food to the eat panel, or opens the map's no-money panel when funds are short.
 */
using UnityEngine;
using UnityEngine.UI;
using Fx;

public class UIEatItem : MonoBehaviour
{
    public Image myIcon;
    public Text myPrice;
    private EatManager.EatData eatData;

    public void Init(EatManager.EatData eatDataItem)
    {
        myIcon.sprite = eatDataItem.icon;
        myPrice.text = eatDataItem.price.ToString();
        eatData = eatDataItem;
    }

    public void BuyEat()
    {
        if (GameSave.inst.TrySpendMoney(eatData.price))
        {
            UIEatPanel.inst.BuyEat(eatData, myIcon.transform);
        }
        else
        {
            UIMap.current.noMoneyPanel.Show();
        }
    }
}
