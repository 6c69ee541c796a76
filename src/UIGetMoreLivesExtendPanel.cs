/*
 * A panel that sells a full refill of lives for premium currency. On show it reveals both close
 * buttons only when lives are at maximum, and it prints the price. Buying adds maxNumLife lives
 * and sends an analytics event, or opens the crystal panel when the spend fails.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIGetMoreLivesExtendPanel: UIBasePanel {
	public Text textPrice;
	public Image CloseButton;
	public GameObject btnBuy;
	public GameObject btnBuyClose;
	public GameObject btnFree;
	public GameObject btnFreeClose;
	protected override void OnShow() {
		base.OnShow();
		if (GameSave.inst.numLife == GameSave.inst.maxNumLife) {
			btnBuyClose.SetActive(true);
			btnFreeClose.SetActive(true);
		} else {
			btnBuyClose.SetActive(false);
			btnFreeClose.SetActive(false);
		}

		textPrice.text = GameData.inst.priceLifeItem.ToString();
	}
	public void BuyLifeClick() {
		Hide();
		if (GameSave.inst.TrySpendPrem(GameData.inst.priceLifeItem)) {
			GameSave.inst.AddLife(GameSave.inst.maxNumLife);
			var parameters = new Dictionary<string, object>();
			parameters.Add("lifes", GameData.inst.priceLifeItem);
			parameters.Add("gem", GameData.inst.priceLifeItem);
			Analitics.SendEvent("ResourceEventSink", parameters);
		} else
			UICrystalPanel.current.ShowNext();
	}

	/// <summary>
	/// The free option only closes the panel.
	/// </summary>
	public void GetLifeFreeClick() {
		Hide();
	}
}
