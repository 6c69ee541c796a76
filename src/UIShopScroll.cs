using UnityEngine;
using UnityEngine.UI;

public class UIShopScroll : MonoBehaviour 
{
    public UIButtonScroll left;
    public UIButtonScroll right;

    public Transform content;
    public UIShopItem Prefab;
    public GameObject loadingText;

    ScrollRect scroll;

    public ShopDataBase.ShopItemType itemType = ShopDataBase.ShopItemType.Animal;

    public  Transform newItemTransform;
    

	void Awake () 
    {
        foreach (Transform t in content )
        Destroy(t.gameObject);

        OnAwake();

	}


    void OnAwake()
    {

        scroll = GetComponentInChildren<ScrollRect>(true);

    }


    void Update()
    {

    }


    /// <summary>
    /// Rebuilds the list on every enable; old children are destroyed at the end of the frame, so
    /// they still exist during this pass and are hidden to keep them out of the layout.
    /// </summary>
    void OnEnable()
    {
        foreach (Transform t in content)
        {
            t.gameObject.SetActive(false);
            Destroy(t.gameObject);
        }


        var list = ShopDataBase.inst.GetItems(itemType);
        foreach (var item in list)
        {
            UIShopItem Clone =  Instantiate<UIShopItem>(Prefab);
            Clone.transform.SetParent(content, false);
            // Each data item keeps its row transform so the new-item lookup below can find its
            // position.
            item.trans = Clone.transform;

            Clone.itemData = item;
        }



        if (scroll && left && right)
        {
            left.scroll = scroll;
            right.scroll = scroll;

        }
        scroll.horizontal = true;
        // Horizontal scrolling is locked while a tutorial step is showing.
        if (TutorialMan.inst.isShowStep)
            scroll.horizontal = false;


        // The new rows take their positions in the layout before they are read.
        LayoutRebuilder.ForceRebuildLayoutImmediate(content as RectTransform);
        var shownItems = ShopDataBase.inst.GetItems(itemType);
        foreach (var item in shownItems)
        {
            if (item.isNew)
            {
                RectTransform rect = content as RectTransform;

                RectTransform trans = item.trans as RectTransform;

                // Fixed pixel offsets 1555 and 295 map the new item's x into 0..1; an item at x
                // 1555 or less gives 0. With several new items, the last one decides the position.
                scroll.horizontalNormalizedPosition =
                (Mathf.Max(1555, trans.anchoredPosition.x) - 1555) / (rect.sizeDelta.x - 1555 - 295);

            }

        }


    }






    public static UIShopScroll current { set; get; }

}
