/*
 * A life-refill panel. Its close button is visible only at full lives, and its price comes from
 * GameData. Buying spends premium currency for maxNumLife lives and sends an analytics event,
 * falling back to the crystal panel when the spend fails.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIGetMoreLivesPanel: UIBasePanel {
	public Text textPrice;
	public Image CloseButton;

	protected override void OnShow() {
		base.OnShow();
		if (GameSave.inst.numLife == GameSave.inst.maxNumLife)
			CloseButton.gameObject.SetActive(true);
		else
			CloseButton.gameObject.SetActive(false);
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
}
