/*
 * Shows a shop item's icon in one of three ways: a named sprite from SpriteCollection, a Sprite
 * icon, or an instantiated GameObject placed under the image. For the GameObject, the animator
 * runs only once the current level reaches the item's level. Its renderers get clipping from the
 * parent Content and stay hidden until ShowAnimals enables them a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMindDialog: MonoBehaviour {
	public Image icon;
	public ShopDataBase.ItemData itemData;

	public void SetData(ShopDataBase.ItemData itemData) {

		this.itemData = itemData; 
		var open = GameSave.inst.currentLevel >= itemData.level;
		if (itemData.iconName != string.Empty) {
			icon.sprite = SpriteCollection.inst.GetSprite(itemData.iconName);
		} else if (itemData.Icon is Sprite) {
			icon.sprite = itemData.Icon as Sprite;
		} else {
			icon.enabled = false;
			var iconInstance = Instantiate(itemData.Icon as GameObject);
			iconInstance.transform.SetParent(icon.transform, false);
			iconInstance.GetComponentInChildren<Animator>().enabled = open;
			var renders = iconInstance.GetComponentsInChildren<Renderer>(true);
			foreach (var item in renders) {
				item.gameObject.AddComponent<ClippableObject>().Content = GetComponentInParent<Content>();
				item.enabled = false;
			}
			StartCoroutine(ShowAnimals(renders));
		}
	}

	public IEnumerator ShowAnimals(Renderer[] renders) {
		yield return null;
		foreach (var item in renders) {
			item.enabled = true;
		}
	}
}
