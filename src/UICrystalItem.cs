/*
 * One entry in the crystal shop. Init fills the count and icon, stores the purchase data and sets
 * the localized price. A click first checks the connection message panel when one exists, then
 * asks SocialManager to buy by the item's id.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICrystalItem : MonoBehaviour
{
    public Text textNumCrystal;
    public Text textPriceCrystal;
    public Image icon;
    [HideInInspector]
    public int count;
    [HideInInspector]
    public string paymentId;
    [HideInInspector]
    public string priceDollar;

    [HideInInspector]
    public int id;

    public void Init(int count, Sprite picture, string paymentId, string priceDollar, int id)
    {
        textNumCrystal.text = count.ToString();
        icon.sprite = picture;

        this.count = count;
        this.paymentId = paymentId;
        this.priceDollar = priceDollar;
        this.id = id;

        RefreshLoc();
    }

    public void OnClick()
    {
        if (UINoInternerMsg.inst)
        {
            UINoInternerMsg.inst.CheckInternet();
        }

        SocialManager.inst.BuyCristallByID(id);
    }
    public void RefreshLoc()
    {
        try
        {
            // The price is looked up by id, not paymentId; a failed lookup is logged and the old
            // price text is kept.
            textPriceCrystal.text = StoreKitDecorator.instance.GetLocalPrice(id);
        }
        catch
        {
            Debug.LogError("UICrystalItem.RefreshLoc");
        }
    }
}
