/*
 * Sets up each daily bonus cell with a reward of 100 per day, so the third cell pays 300. The
 * panel shows only when today is 1 or more.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class UIDailyBonusPanel : UIBasePanel
{
    [SerializeField]
    public List<UIDailyBonusItem> items = new List<UIDailyBonusItem>();

    public void Setup(int today = 0)
    {
        if (today >= 1)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var value = 100 * (i + 1);
                item.Setup(i, today, value);
            }
            Show();
        }
    }
}
