/*
 * Runs the map shop panel: choosing an item hides the tabs and opens the buy panel, and buying
 * tries to spend the item's cost from GameSave. On success it reports the purchase through
 * GameEvents; otherwise it hides the shop and queues the no-money panel. Tutorial hooks are
 * notified when a tutorial instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

using EasyTouch = HedgehogTeam.EasyTouch.EasyTouch;

public class UIMapShop : UIBasePanel
{
    public static UIMapShop inst { get; private set; }

    public Toggle editorTap;
    public Toggle firstTap;
    public UIBuyPanel buyPanel;
    public UIBasePanel taps;
    public UIBasePanel editorTaps;

    protected override void Awake()
    {
        base.Awake();
        inst = this;
    }

    void Start()
    {
        firstTap.isOn = false;
        // Switching off then on makes the first tab raise a change even if it was already on.
        firstTap.isOn = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static only if it still points here, so a newer instance is kept.
        if (inst == this)
            inst = null;
    }

    public void ShowItem(ShopDataBase.ItemData item)
    {
        taps.Hide();
        buyPanel.ShowItem(item);
        if(TutorialMan.inst)
            TutorialMan.inst.Notify(TutorialEvent.SelectShopItem);
    }

    public void CloseItem()
    {
        buyPanel.Hide();
        taps.Show();
    }

    public void OnOpenTap()
    {
        if (TutorialMan.inst)
            TutorialMan.inst.Notify(TutorialEvent.OpenShopTap);

    }

    public void OnBuyClick()
    {
        if (buyPanel.itemData != null)
        {
            if (GameSave.inst.TrySpendMoney(buyPanel.itemData.cost))
            {
                CloseItem();
                GameEvents.BuySuccess(buyPanel.itemData);
                Hide();
            }
            else
            {
                Hide();
                UIMap.current.noMoneyPanel.ShowQueue();
                
            }
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnHide()
    {
        UIMap.current.mainPanel.ResetShopNotification();
    }
}
