/*
 * On enable, shows the animal or the building caption for the item held in UIBuyPanel's shared
 * field; with no item held, both captions stay as they were.
 */
using UnityEngine;

public class UIShopBuyBtn : MonoBehaviour 
{



    public GameObject textAnimal;
    public GameObject textBuilding;

    public void OnEnable()
    {
        if (UIBuyPanel.TEMP_itemData != null)
        {
            bool isAnimal = UIBuyPanel.TEMP_itemData.type == ShopDataBase.ShopItemType.Animal;
            textAnimal.SetActive(isAnimal);
            textBuilding.SetActive(!isAnimal);
        }
    }




}
