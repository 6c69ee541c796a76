/*
 * Fills a shop list from the serialized moneyData entries, using the first child of contant as the
 * template for every row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIMoneyPanel : UIBasePanel 
{
    public Transform contant;
    [System.Serializable]
    public class MoneyData
    {
        public int count;
        public string price;
        public Sprite icon;
    }

    public List<MoneyData> moneyData = new List<MoneyData>();

    void Start()
    {
        // The existing first child is the row template; it is cloned once per entry and then
        // destroyed, so an empty moneyData leaves the list with no rows.
        var iconItem = contant.GetChild(0).GetComponent<UIMoneyItem>();

        foreach (var item in moneyData)
        {
            var moneyItem = Instantiate<UIMoneyItem>(iconItem, contant, false);
            moneyItem.Init(item.count, item.price, item.icon);
            
        }
        Destroy(iconItem.gameObject);

    }
}
