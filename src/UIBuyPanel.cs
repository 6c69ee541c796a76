/*
 * Shows details of one shop item. ShowItem stores the item and calls Show, and the OnShow override
 * then fills in the name, description, cost, beauty bonus, an optional animal name field and the
 * icon. Each text uses its translation when the localization term exists and the raw value
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuyPanel : UIBasePanel
{
	public ShopDataBase.ItemData itemData;
	public Text textName;
	public Text textDesc;
	public Text textCost;
	public Text textBeauty;
	public InputField textNameAnimal;

	public Image icon;

	public static ShopDataBase.ItemData TEMP_itemData;


    public void ShowItem(ShopDataBase.ItemData item)
    {
        TEMP_itemData = itemData = item;

        Show();
    }

	public void Close(){
		Hide ();
    }

	protected override void OnHide ()
	{
		base.OnHide ();
	}

	protected override void OnShow ()
	{
		base.OnShow ();

		string text;
		if(I2.Loc.LocalizationManager.TryGetTermTranslation(itemData.name, out text)) {
			textName.text = text;
		} else {
			textName.text = itemData.name;
		}

		if(I2.Loc.LocalizationManager.TryGetTermTranslation(itemData.description, out text)) {
			textDesc.text = text;
		} else {
			textDesc.text = itemData.description;
		}
		textCost.text = itemData.cost.ToString();

		if(I2.Loc.LocalizationManager.TryGetTermTranslation("CityBeauty", out text)) {
			// The translation is used as a format string prefixed with "+". With no translation
			// and a beauty of 10, the text reads "+10 to City Beauty".
			textBeauty.text = string.Format("+" + text, itemData.beauty);
		} else {
			textBeauty.text = string.Format("+{0} to City Beauty", itemData.beauty);
		}

        // The animal name field is cleared for every item and shown only for animals. It is
        // prefilled from the term made of the item name plus "Name", or from that key itself when
        // no translation exists.
        textNameAnimal.text = string.Empty;
        bool animal = itemData.type == ShopDataBase.ShopItemType.Animal;
        textNameAnimal.transform.parent.gameObject.SetActive(animal);
        if (animal) {
            string animalKey = itemData.name + "Name";
            if (I2.Loc.LocalizationManager.TryGetTermTranslation(animalKey, out text)) {
                textNameAnimal.text = text;
            } else {
                textNameAnimal.text = animalKey;
            }
        }

		// Removes the icon object that was instantiated for a previously shown item.
		if(icon.transform.childCount > 0){
			Destroy(icon.transform.GetChild(0).gameObject);
		}

        // The icon comes from the first source that applies: a named sprite from the collection,
        // then a Sprite asset, and otherwise a prefab created under the icon at 1.3 scale with the
        // Image itself disabled.
        if (itemData.iconName != string.Empty)
        {
            icon.sprite = SpriteCollection.inst.GetSprite(itemData.iconName);
            icon.enabled = true;
        }
        else if (itemData.Icon is Sprite)
        {
            icon.enabled = true;
            icon.sprite = itemData.Icon as Sprite;
        }
        else
        {
			icon.enabled = false;
            GameObject go = Instantiate(itemData.Icon as GameObject);
            go.transform.SetParent(icon.transform, false);
            go.transform.localScale = Vector3.one * 1.3f;
        }
	}
}
