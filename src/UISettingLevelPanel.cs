/*
 * Copies the selected level's settings between LevelManager data and this panel's inputs:
 * SetSettings fills the inputs and ApplySettings writes them back. Requirement and reward inputs
 * match stat names by GameObject name. Sliders are named by an integer type id. Star scores are
 * stored ';'-joined, and type chances as "id:value" pairs joined by ';'.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UISettingLevelPanel : MonoBehaviour
{
	public static UISettingLevelPanel inst;

	public Transform ReqInputs;
	public Transform StartsInputs;
	public Transform RewardsInputs;
	public Transform ChanceSliders;
	
	public InputField version;

	private InputField[] startsInputs;
	private InputField[] reqInputs;
	private InputField[] rewardInputs;
	private Slider[] sliders;
	
	public Toggle battleToggle;
	
	public InputField numDJBySJВ;
	public InputField minNumJewelDown;
	public InputField specialChance;
	public InputField beeMinCount;
	public InputField beeMaxCount;
	public InputField sizeFieldRows;
	public InputField sizeFieldCols;

	void Awake()
	{
		// Gathered once in child order; the order of the star inputs fixes the order of the star
		// score parts.
		startsInputs = StartsInputs.GetComponentsInChildren<InputField>();
		reqInputs = ReqInputs.GetComponentsInChildren<InputField>();
		sliders = ChanceSliders.GetComponentsInChildren<Slider>();
		rewardInputs = RewardsInputs.GetComponentsInChildren<InputField>();
		inst = this;
	}

	void OnDestroy()
	{
		inst = null;
	}

	public void RefreshTickChance()
	{
		var types = EditorField.inst.gf.GetTypesInField();
		foreach (var slider in sliders) {
			// Slider names must parse as ints; the tick shows whether that type is currently in
			// the field.
			bool isInField = types.ContainsKey(int.Parse(slider.name));
			GetChildByName("tick", slider.transform.parent).gameObject.SetActive( isInField );
		}
	}

	public void SetSettings()
	{
		version.text = LevelManager.inst.version;
		var data = LevelManager.inst.selectLevelData;
		sizeFieldRows.text = data.field.rows.ToString();
		sizeFieldCols.text = data.field.cols.ToString();
		battleToggle.isOn = data.isBattle;
		numDJBySJВ.text = data.jd.num.ToString();
		minNumJewelDown.text = data.jd.min.ToString();
		specialChance.text = data.special.chance.ToString();
		beeMinCount.text = data.bee.min.ToString();
		beeMaxCount.text = data.bee.max.ToString();
		foreach (var input in reqInputs) {
			// Stats missing from data show as "0".
			input.text = "0";
			foreach (var req in data.requirements) {
				if( input.name == req.stat ){
					input.text = req.count.ToString();
					break;
				}
			}
		}
		foreach (var input in rewardInputs) {
			input.text = "0";
			foreach (var reward in data.rewards) {
				if( input.name == reward.stat ){
					input.text = reward.count.ToString();
					break;
				}
			}
		}
		if( data.starsScore != string.Empty ){
			// Needs at least as many parts as star inputs; extra parts are ignored.
			string[] starsScore = data.starsScore.Split(';');
			{
				for (int i = 0; i < startsInputs.Length; i++) {
					startsInputs[i].text = starsScore[i];
				}
			}
		}
		if( data.typesChance != string.Empty ){
			var chances = new Dictionary<string, float>();
			string[] typeChances = data.typesChance.Split(';');
			for (int i = 0; i < typeChances.Length; i++) {
				string[] pair = typeChances[i].Split(':');
				// "0:100;5:0" yields keys "0" and "5"; a repeated id makes Dictionary.Add throw.
				chances.Add(pair[0], float.Parse(pair[1]));
			}
			foreach (var slider in sliders) {
				float curChance = 0;
				bool isInLevel = chances.TryGetValue(slider.name, out curChance);
				slider.value = curChance;
				slider.transform.parent.GetComponentInChildren<Toggle>().isOn = isInLevel;
			}
		} else {
			foreach (var slider in sliders) {
				// Without saved chances, ids below 5 get 100 and a ticked toggle; for example "4"
				// is on and "5" is off.
				bool isMain = int.Parse(slider.name) < 5;
				slider.value = isMain ? 100 : 0;
				slider.transform.parent.GetComponentInChildren<Toggle>().isOn = isMain;
			}
		}
		RefreshTickChance();
	}

	public void ApplyVersion()
	{
		LevelManager.inst.version = version.text;
	}

	public void ApplySettings()
	{
		ApplyVersion();
		LevelManager.LevelData data = LevelManager.inst.selectLevelData;
		{
			// int.Parse throws on empty or non-numeric text, and fields assigned before the throw
			// stay changed in data.
			data.special.chance = int.Parse(specialChance.text);
			data.isBattle = battleToggle.isOn;
			data.jd.num = int.Parse(numDJBySJВ.text);
			data.jd.min = int.Parse(minNumJewelDown.text);
			data.bee.min = int.Parse(beeMinCount.text);
			data.bee.max = int.Parse(beeMaxCount.text);
			{
				data.requirements.Clear();
				foreach (var input in reqInputs) {
					// Empty or "0" entries are left out, matching the "0" default in SetSettings.
					if( input.text != string.Empty && input.text != "0" ){
						data.requirements.Add( new LevelManager.StatData(){ stat = input.name, count = int.Parse(input.text) } );
					}
				}
			}
			{
				data.rewards.Clear();
				foreach (var input in rewardInputs) {
					if( input.text != string.Empty && input.text != "0" ){
						data.rewards.Add( new LevelManager.StatData(){ stat = input.name, count = int.Parse(input.text) } );
					}
				}
			}
			{
				string[] starsScore = new string[startsInputs.Length];
				for (int i = 0; i < startsInputs.Length; i++) {
					starsScore[i] = startsInputs[i].text;
				}
				// Joined in input order, the same order that SetSettings reads them back.
				data.starsScore = string.Join(";", starsScore);
			}
			{
				List<string> typesChance = new List<string>();
				foreach (var slider in sliders) {
					// Only interactable sliders are saved, for example as "3:50"; types left out
					// read back with value 0 and the toggle off.
					if( slider.interactable ){
						typesChance.Add( slider.name + ":" + slider.value );
					}
				}
				data.typesChance = string.Join(";", typesChance.ToArray());
			}
		}
	}

	/// <summary>
	/// Depth-first search that tests each child before descending into it, returning the first
	/// match in that order or null.
	/// </summary>
	public static Transform GetChildByName( string name, Transform container )
	{
		for (int i = 0; i < container.childCount; i++) {
			var child = container.GetChild(i);
			if( child.name == name ){
				return child;
			}
			child = GetChildByName(name, child);
			if( child != null ){
				return child;
			}
		}
		return null;
	}
}
