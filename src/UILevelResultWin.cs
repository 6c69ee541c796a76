/*
 * A win panel. On show it sets the building image and the level title, then computes three coin
 * sums, adds their total to money and reports it to statistics and analytics. The sums are level
 * coins from listLevelCoins, move coins from that level's complexity row chosen by steps left, and
 * beauty coins from the beauty level. All coin work runs only when levelMoneyText and
 * MovesMoneyText are both assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Fx;
using I2.Loc;

public class UILevelResultWin : UIBasePanel {
	[SerializeField]
	private Text totalMoneyText = null;
	[SerializeField]
	private Text levelText = null;
	[SerializeField]
	private Text levelMoneyText = null;
	[SerializeField]
	private Text MovesMoneyText = null;
	[SerializeField]
	private Text BeautyMoneyText = null;

	public GameObject LabelBeautyMoney;
	public Image building;
	public GameObject buildingGO;

	protected override void OnShow() {
		base.OnShow();

		if (GameData.inst.LevelCompliteBuilding != null && building != null)
		{
			building.sprite = GameData.inst.LevelCompliteBuilding;	
		}
		if (buildingGO != null)
		{
			buildingGO.SetActive(GameData.inst.LevelCompliteBuilding != null);
		}


		levelText.text = string.Format(LocalizationManager.GetTermTranslation("Level"), LevelManager.inst.selectLevel + 1);
		if (levelMoneyText != null && MovesMoneyText != null) {
			// Beauty level 1 or lower gives 0. Level 3 with moneyBeautyLevel 5 gives 10 + 5 * 2 =
			// 20.
			var beautyMoney = BeautyController.inst.beautyLevel > 1 ? 10 + (GameData.inst.moneyBeautyLevel * (BeautyController.inst.beautyLevel - 1))
				: 0;

			int moves = 0;
			int coins = 0;
			// Levels beyond the coin list earn no level coins and no move coins.
			if (LevelManager.inst.selectLevel < GameData.inst.listLevelCoins.Count) {
				LevelCoinsData levelComp = GameData.inst.listLevelCoins[LevelManager.inst.selectLevel];
				coins = levelComp.coins;
				LevelComplexityData data = GameData.inst.listLevelComplexity[levelComp.complexity];
				int leftStep = Level.current.leftSteps;
				// One step left uses move1, 2 to 4 use move5, 5 to 9 use move10, and 10 or more
				// use move10p.
				if (leftStep <= 0) {
					moves = 0;
				} else if (leftStep == 1) {
					moves = data.move1;
				} else if (leftStep < 5) {
					moves = data.move5;
				} else if (leftStep < 10) {
					moves = data.move10;
				} else {
					moves = data.move10p;
				}
			}
			levelMoneyText.text = coins.ToString();
			MovesMoneyText.text = moves.ToString();
			BeautyMoneyText.text = beautyMoney.ToString();

			if (beautyMoney < 10 && LabelBeautyMoney != null) {
				LabelBeautyMoney.SetActive(false);
			}

			var totalCoins = moves + coins + beautyMoney;
			if (totalMoneyText != null) {
				// The label starts at 0. DontRequireReceiver means no error is raised if nothing
				// handles AddEffect.
				totalMoneyText.text = "0";
				totalMoneyText.SendMessage("AddEffect", new UICounterFx(totalMoneyText, 1f, totalCoins), SendMessageOptions.DontRequireReceiver);
			}
			GameSave.inst.numMoney += totalCoins;

            GameStatistic.SendVar(StatID.CollectGolden, totalCoins);


			var parameters = new Dictionary<string, object>();
			parameters.Add("LevelWin", totalCoins);
			parameters.Add("coins", totalCoins);
			Analitics.SendEvent("ResourceEventSource", parameters);
		}
	}

	public void OnClickCloseBtn() {
		LoadingMenager.inst.Load("Map");
	}
}
