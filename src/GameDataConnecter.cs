/*
 * Downloads configuration sheets from a web service one at a time and writes the parsed results
 * into GameData. Sync runs GetData for each sheet name in a fixed order, waiting for each to
 * finish, and then calls GameData.Apply. GetData builds a GET query from the URL, spreadsheet id,
 * sheet name and password. It waits until the request completes or maxWaitTime passes, then hands
 * the response text to that sheet's reader. A failure ends only the current sheet, and Sync moves
 * on to the next.
 */
using System.Collections;
using System.Collections.Generic;
using GSFU_LitJson;
using UnityEngine;
using UnityEngine.UI;

public class GameDataConnecter : MonoBehaviour
{
    /// <summary>
    /// Awake sets this only once; a later instance leaves it unchanged.
    /// </summary>
    static public GameDataConnecter inst { get; private set; }
	/// <summary>
	/// Tracks the stage of the current request; it is only logged.
	/// </summary>
	private string currentStatus;
	// The generated WebService URL
	public string webServiceUrl = string.Empty;
	
	// The spreadsheet Id
	public string spreadsheetId = string.Empty;
	
	// The access password
	public string password = string.Empty;
	
	/// <summary>
	/// Seconds, compared against time summed from Time.deltaTime.
	/// </summary>
	public float maxWaitTime = 10f;
	
	public bool debugMode = false;

	void Awake()
	{
		if (inst != null)
			return;

		inst = this;
	}

	public void SyncAll(){
		StartCoroutine(Sync());
	}

	public IEnumerator Sync () {
		// Each yield waits for that sheet's coroutine to end, whether it succeeded or not.
		yield return StartCoroutine(this.GetData ("Shop", ShopDataRead));
		yield return StartCoroutine(this.GetData ("CrystalShop", CrystalDataRead));
		yield return StartCoroutine(this.GetData ("LevelCoins", LevelCoinsDataRead));
		yield return StartCoroutine(this.GetData ("LevelConfig", LevelConfigDataRead));
		yield return StartCoroutine(this.GetData ("Config", ConfigDataRead));
		yield return StartCoroutine(this.GetData ("Items", ItemsDataRead));
        yield return StartCoroutine(this.GetData ("BeautyLevels", BeautyLevelsDataRead));
		yield return StartCoroutine(this.GetData ("Achievs", AchievsDataRead));

		// Runs even if some sheets failed, so managers get whatever values GameData still holds.
		GameData.inst.Apply();
	}

    void AchievsDataRead(string response)
    {
		GameData.inst.listAhievsLevelData = JsonMapper.ToObject<List<AchievementLevelData>>(response);
    }

	/// <summary>
	/// Builds cumulative thresholds starting at 0; rows with points 10 and 20 give 0, 10, 30.
	/// </summary>
	void BeautyLevelsDataRead(string response){
		GameData.inst.beautyLevelsPoint.Clear();
		int pts = 0;
		GameData.inst.beautyLevelsPoint.Add(0);
		JsonData[] rows = JsonMapper.ToObject<JsonData[]>(response);

		for(int i=0, cnt=rows.Length; i<cnt; i++){
			pts += int.Parse(rows[i]["points"].ToString());
			GameData.inst.beautyLevelsPoint.Add(pts);
		}
	}
	
	void ItemsDataRead(string response){
		GameData.inst.listItems = JsonMapper.ToObject<List<ItemManager.ItemData>>(response);
	}
	
	void ConfigDataRead(string response){
		Dictionary<string,int> dict = new Dictionary<string, int>();
		JsonData[] rows = JsonMapper.ToObject<JsonData[]>(response);
		
		for(int i=0, cnt=rows.Length; i<cnt; i++){
			
			// Duplicate keys make Add throw, and missing keys make the lookups below throw;
			// GetData catches both, but fields assigned before the failure keep their new values.
			dict.Add(rows[i]["key"].ToString(), int.Parse(rows[i]["value"].ToString()));
		}
		
		GameData.inst.startMoney = dict["start_money"];
		GameData.inst.startPrem = dict["start_crystal"];
		GameData.inst.priceLifeItem = dict["price_life"];
		GameData.inst.priceStepsItem = dict["price_step"];
		GameData.inst.goldCost = dict["gold_cost"];
		GameData.inst.moneyBeautyLevel = dict["money_beauty_level"];
	}
	
	void LevelConfigDataRead(string response){
		GameData.inst.listLevelComplexity = JsonMapper.ToObject<List<LevelComplexityData>> (response);
	}

	void LevelCoinsDataRead(string response){
		GameData.inst.listLevelCoins = JsonMapper.ToObject<List<LevelCoinsData>> (response);
	}
	
	void ShopDataRead(string response){
		GameData.inst.listShopItemData = JsonMapper.ToObject<List<ShopDataBase.ItemData>>(response);
	}
	
	void CrystalDataRead(string response){
		// Cleared before parsing, so a failure leaves the list empty or only partly filled.
		GameData.inst.listCrystalData.Clear();
		JsonData[] rows = JsonMapper.ToObject<JsonData[]>(response);

		for(int i=0, cnt=rows.Length; i<cnt; i++){
			GameData.inst.listCrystalData.Add(new UICrystalPanel.CrystalData() { 
				                        count = int.Parse(rows[i]["count"].ToString()), 
				                        price = rows[i]["price"].ToString(),
				                        paymentId = rows[i]["paymentId"].ToString(),
				                        priceDollar = rows[i]["priceDollar"].ToString()
			                        });
		}
	}
	
	// First, retreive data from the web.
	// This method checks it out before parsing it.
	IEnumerator GetData(string nameSheet, System.Action<string> callback)
	{
		// Save the connection string (WebService URL plus parameters)
		
		string connectionString = webServiceUrl + "?ssid=" + spreadsheetId + "&sheet=" + nameSheet + "&pass=" + password + "&action=GetData";
		
		if(debugMode){
			Debug.Log("Connecting to webservice on " + webServiceUrl + " (sheet " + nameSheet + ")");
		}
		
		// Run a GET request for the specified web service URL
		WWW www = new WWW(connectionString);
		
		// Save the time so we can measure performance
		float elapsedTime = 0.0f;
		
		// Set the log's text control
		currentStatus = "Stablishing Connection... ";
		
		// Wait until the web request is completed, or until "maxWaitTime" elapses
		while(!www.isDone){
			// Accumulates scaled game time one frame at a time.
			elapsedTime += Time.deltaTime;
			
			if(elapsedTime >= maxWaitTime){
				currentStatus = "Max wait time reached, connection aborted.";
				Debug.Log(currentStatus);
				break;
			}
			
			yield return null;
		}
		
		// Check for errors
		if((www.isDone == false) || (string.IsNullOrEmpty(www.error) == false)){
			currentStatus = "Connection error after " + nameSheet + "   " + elapsedTime.ToString() + "seconds: " + www.error;
			Debug.LogError(currentStatus);
			yield break;
		}
		
		string response = www.text;
		
		if(debugMode){
			Debug.Log(elapsedTime + " : " + response);
		}
		
		currentStatus = "Connection stablished, parsing data...";
		
		// Check if it returned an error message
		if(response == "\"Incorrect Password.\""){
			currentStatus = "Connection error: Incorrect Password.";
			Debug.LogError(currentStatus);
			yield break;
		}
		
		// Any exception from the reader is logged as a parse error and ends this sheet.
		try{
			callback(response);
		}
		catch{
			currentStatus = "Data error: could not parse retrieved data as json.";
			Debug.LogError(currentStatus);
			yield break;
		}
		
		currentStatus = "Data Successfully Retrieved!";
	}
}
