/*
 * Keeps game configuration lists and economy values in a singleton that survives scene loads and
 * can be overwritten by downloaded sheets. Awake keeps the first instance and destroys later
 * copies. Start pushes item and achievement data to their managers and, when a non-empty levels
 * asset is set, passes its text to LevelManager.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Reward
{
	public ItemManager.ItemType item;
	public int count = 1;
}

public class GameData : MonoBehaviour
{
	static public GameData inst { get; private set; }

	public TextAsset levelsAsset;

	[Header("Data")]
	public List<ShopDataBase.ItemData> listShopItemData = new List<ShopDataBase.ItemData>();
	public List<UICrystalPanel.CrystalData> listCrystalData = new List<UICrystalPanel.CrystalData>();
	public List<LevelComplexityData> listLevelComplexity = new List<LevelComplexityData>();
	public List<LevelCoinsData> listLevelCoins = new List<LevelCoinsData>();
	public List<ItemManager.ItemData> listItems = new List<ItemManager.ItemData>();
	public List<int> beautyLevelsPoint = new List<int>();
    public List<AchievementLevelData> listAhievsLevelData = new List<AchievementLevelData>();
	public List<QuestData> listQuestData = new List<QuestData>();
	public Sprite LevelCompliteBuilding;

	public int startMoney = 800;
	public int startPrem = 40;
	public int priceLifeItem = 9;
	public int priceStepsItem = 9;
	public int goldCost = 10;
	public int moneyBeautyLevel = 10;
	public int foodSatiety = 35;
	public int hungryDelay = 7200;

	void Awake()
	{
		if (inst == null)
		{
			inst = this;
			DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(gameObject);
	}

	void Start()
	{
		this.Apply();

		if(this.levelsAsset && !string.IsNullOrEmpty(this.levelsAsset.text))
			LevelManager.inst.LoadFromString(this.levelsAsset.text);
	}

	/// <summary>
	/// Also called at the end of GameDataConnecter.Sync, so managers receive the downloaded lists.
	/// </summary>
	public void Apply()
	{
		ItemManager.inst.ApplyItems(this.listItems);
		AchievementsManager.inst.ApplyItems(this.listAhievsLevelData);
	}
}
