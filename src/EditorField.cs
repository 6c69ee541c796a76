/*
 * A level editor that sits beside a GameField component and applies one brush to each clicked
 * cell. The brush is a jewel type, a cell flag, the special marker, or one of two bonus codes, and
 * the selection handlers set it. ResetField disables the GameField and reloads the selected level.
 * It also scales the transform and syncs the chapter dropdown, level label, settings panel and
 * step list. Save writes the grid as space-separated strings into the selected level data, copies
 * settings and steps back, and persists them. Chapter and level navigation change LevelManager's
 * selection and then call ResetField.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;
using System.Collections.Generic;

using Match3;

public class EditorField : MonoBehaviour
{
	/// <summary>
	/// Pseudo jewel codes picked through OnSelectJewel; OnMouseDown checks them before plain
	/// painting, so they add a bonus to an existing jewel instead of passing to EditorSetData.
	/// </summary>
	private const int BONUS_TYPE_HVLINE = 20;
	private const int BONUS_TYPE_DOUBLE_BOMB = 21;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	static public EditorField inst { get; private set; }

	public GameField gf;

	/// <summary>
	/// -1 means no jewel type is chosen; Start sets 0 so the first click paints type 0.
	/// </summary>
	private int selectJewelType = -1;
	private CellFlag selectFlag;
	private bool selectSpecial;

	public Text numLevelLabel;
	public Dropdown chapterDropdown;

	void Awake()
	{
		EditorField.inst = this;
	}

	void Start()
	{
		gf = GetComponent<GameField>();
		this.selectJewelType = 0;
		ResetField();
	}

	public void OnDestroy()
	{
		EditorField.inst = null;
	}

	/// <summary>
	/// Each selection handler resets the other two brush fields, so exactly one brush kind is
	/// active.
	/// </summary>
	public void OnSelectJewel(int jewelType)
	{
		this.selectSpecial = false;
		this.selectJewelType = jewelType;
		this.selectFlag = CellFlag.None;
	}

	public void OnDelSelect()
	{
		this.selectSpecial = false;
		this.selectJewelType = -1;
		this.selectFlag = CellFlag.None;
	}

	public void OnSelectFlag(int flag)
	{
		this.selectSpecial = false;
		this.selectJewelType = -1;
		this.selectFlag = (CellFlag)flag;
		Debug.Log("OnSelectFlag " + this.selectFlag.ToString());
	}

	public void OnSelectSpecial()
	{
		this.selectSpecial = true;
		this.selectJewelType = -1;
		this.selectFlag = CellFlag.None;
	}

	public void OnClearDown()
	{
		this.gf.ClearField();
		this.gf.GenerateBG();
		UIEditStepsPanel.steps.Clear();
	}

	public void OnMouseDown()
	{
		Index idx = this.gf.WorldPointToIndex(this.gf.GetMousePosition());
		
		// A click outside the grid returns before any brush is applied.
		if(!this.gf.field.IsValidIndex(idx))
			return;

		// The special marker is checked first, then the two bonus codes, and only then plain
		// painting.
		if(this.selectSpecial)
		{
			int itr = this.gf.field.IndexToItr(idx);
			GetComponent<SpecialController>().SetSpecial(itr);
			return;
		}

		if(this.selectJewelType == EditorField.BONUS_TYPE_HVLINE)
		{
			int itr = this.gf.field.IndexToItr(idx);
			if(this.gf.jewels[itr] != null)
			{
				// A cell type value of 0, 1 or 2 gets a vertical line bonus; 3 or more gets a
				// horizontal one.
				if(this.gf.field.GetType(idx) < 3)
					this.gf.m3Logic.AddBonus(itr, Jewel.BonusType.VLine);
				else
					this.gf.m3Logic.AddBonus(itr, Jewel.BonusType.HLine);
			}
			return;
		}

		if(this.selectJewelType == EditorField.BONUS_TYPE_DOUBLE_BOMB)
		{
			int itr = this.gf.field.IndexToItr(idx);
			if(this.gf.jewels[itr] != null)
			{
				this.gf.m3Logic.AddBonus(itr, Jewel.BonusType.DoubleBomb);
			}
			return;
		}

		// Cells are painted only while GameField is disabled, which is the state ResetField leaves
		// it in.
		if(!this.gf.enabled)
		{
			this.gf.EditorSetData(this.selectJewelType,this.selectFlag);
		}

		// This runs after every valid click, including bonus-free clicks that painted nothing.
		UISettingLevelPanel.inst.RefreshTickChance();
	}

	public void ResetField()
	{
		// Keeps the field in edit mode so OnMouseDown paints instead of playing.
		this.gf.enabled = false;

		this.gf.ClearField();
		this.gf.LoadLevel();
		this.transform.localScale = Vector3.one * this.gf.CalcFieldScale(this.gf.field.rows, this.gf.field.cols);

		this.RefreshChapters ();
		// Shows a one-based number: selectLevel 0 is displayed as 1.
		numLevelLabel.text = (LevelManager.inst.selectLevel + 1).ToString ();

		UISettingLevelPanel.inst.SetSettings ();

		// A new list, so step edits reach the stored level only when Save copies them back.
		UIEditStepsPanel.steps = new List<LevelManager.StepData>(LevelManager.inst.selectLevelData.steps);
	}

	public void PlayGame()
	{
		this.Save();
		SceneManager.LoadScene("Game");
	}

	public void FillField()
	{
		UISettingLevelPanel.inst.ApplySettings ();

		this.gf.RefreshChanceByLevel ();

		// Every jewel is removed and refilled, replacing the whole layout under the applied
		// settings.
		for (int i = 0; i < this.gf.field.numCells; i++)
		{
			this.gf.RemoveJewel (i);
		}

		this.gf.FillEmptyCells ();

		UISettingLevelPanel.inst.RefreshTickChance();
	}

	public void LoadFromServer(){

		UIMsgPanel.ShowMsg ("Loading...");
		UISettingLevelPanel.inst.ApplyVersion ();
		LevelManager.inst.LoadFromServer ();

	}

	public void Save(){

		// Save writes straight into the selected level object before LevelManager persists it.
		LevelManager.LevelData data = LevelManager.inst.selectLevelData;

		data.index = LevelManager.inst.selectLevel;
		
		// ---------- Data field ----------
		data.field.cols = this.gf.field.cols;
		data.field.rows = this.gf.field.rows;
		
		HashSet<int> uniqueTypes = new HashSet<int>();
		string[] types   = new string[this.gf.field.numCells];
		string[] flags   = new string[this.gf.field.numCells];
		string[] bonuses = new string[this.gf.field.numCells];
		List<string> special = new List<string>();
		for( int i = 0 ; i < this.gf.field.numCells ; i++ )
		{
			Cell cell = this.gf.field.GetCell(i);
			// Types are stored plus one, so an empty cell of type -1 is written as 0 and type 2 as
			// 3.
			types[i] = (cell.type + 1).ToString();
			flags[i] = ((int)cell.flag).ToString();
			
			if (cell.type >= 0) 
			{
				uniqueTypes.Add(cell.type);
				if(this.gf.jewels[i].isSpecial)
					special.Add(i.ToString());
			}
			
			// Cells without a jewel store bonus "0".
			bonuses[i] = this.gf.jewels[i] != null ? Jewel.BonusTypeToStr(this.gf.jewels[i].bonusType) : "0";
		}
		data.field.types    = string.Join(" ",types);
		data.field.flags    = string.Join(" ",flags);
		data.field.bonuses  = string.Join(" ",bonuses);
		data.special.indexes = string.Join(" ",special.ToArray());
		
		UISettingLevelPanel.inst.ApplySettings();

		LevelManager.inst.selectLevelData.steps = new List<LevelManager.StepData>(UIEditStepsPanel.steps);

		LevelManager.inst.Save ();
	}

	public void ResizeField()
	{
		LevelManager.LevelData data = LevelManager.inst.selectLevelData;

		data.index = LevelManager.inst.selectLevel;
		
		// int.Parse throws on non-numeric text, leaving the old size; the new sizes are stored
		// before ResetField runs.
		data.field.cols = int.Parse(UISettingLevelPanel.inst.sizeFieldCols.text);
		data.field.rows = int.Parse(UISettingLevelPanel.inst.sizeFieldRows.text);

		ResetField();
	}

	public void ResetSave(){

		// Wipes the player save and writes the cleared state.
		GameSave.inst.Clear ();
		GameSave.inst.Save();

	}

	public void RefreshChapters(){
		List<Dropdown.OptionData> listData = new List<Dropdown.OptionData> ();
		for (int i = 0; i < LevelManager.inst.chaptersCount; i++) {
			// Options are labelled from 0, so three chapters give 0, 1 and 2, and the option index
			// equals the chapter index.
			listData.Add(new Dropdown.OptionData(){text = i.ToString()});
		}
		chapterDropdown.ClearOptions();
		chapterDropdown.AddOptions (listData);
		chapterDropdown.value = LevelManager.inst.selectChapter;
	}

	public void OnClickPlusChapter()
	{
		LevelManager.inst.AddChapter();
		this.RefreshChapters ();
	}

	public void OnSelectChapter(int value)
	{
		LevelManager.inst.selectChapter = value;
		this.ResetField();
	}

	public void OnClickNextLevel()
	{
		// ResetField reloads the editor for the newly selected level.
		LevelManager.inst.selectLevel++;
		this.ResetField();
	}

	public void OnClickPrevLevel()
	{
		LevelManager.inst.selectLevel--;
		this.ResetField();
	}
}
