/*
 * Edits a static list of step records through rows cloned from a hidden template that sits as
 * Contant's first child. Enabling the panel rebuilds the rows from steps. Disabling it, or calling
 * Reset, parses the rows back into steps, so removed rows and typed values reach the list only
 * then. Focusing a field or clicking the game field links that field's number to a cell, which the
 * select marker shows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIEditStepsPanel : MonoBehaviour
{
	public Transform Contant;
	public GameField gf;
	public Transform select;

	/// <summary>
	/// Static, so the list outlives the panel's rows and is shared by every instance.
	/// </summary>
	public static List<LevelManager.StepData> steps = new List<LevelManager.StepData>();
	private UIEditStepItem Prefab;
	private InputField _selectField;

	void Awake(){
		// The loops below skip child 0, which is expected to be this template.
		Prefab = Contant.GetComponentInChildren<UIEditStepItem>();
		Prefab.gameObject.SetActive(false);
	}

	public void Reset()
	{
		// Saves the rows now through the same path as closing the panel, which also hides the
		// marker.
		OnDisable();
	}

	/// <summary>
	/// Saves the rows into steps; a row whose step is negative, or with an empty or non-numeric
	/// field, is dropped.
	/// </summary>
	void OnDisable()
	{
		select.gameObject.SetActive(false);
		steps.Clear();
		// Starts at 1 to skip the template. A row needs all four numbers; for example, a blank End
		// drops the whole row.
		for (int i = 1; i < Contant.childCount; i++) {
			UIEditStepItem item = Contant.GetChild(i).GetComponent<UIEditStepItem>();
			int step, start, end, newItr;
			if( !int.TryParse( item.Step.text, out step ) || step < 0 ) continue;
			if( !int.TryParse( item.Start.text, out start ) ) continue;
			if( !int.TryParse( item.End.text, out end ) ) continue;
			if( !int.TryParse( item.New.text, out newItr ) ) continue;
			steps.Add( new LevelManager.StepData(){ step = step, itrStart = start, itrEnd = end, itrNew = newItr } );
		}
	}

	void OnEnable()
	{
		select.gameObject.SetActive(false);
		Build();
	}

	void Build()
	{
		// Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
		// and new rows are added after the old ones.
		for (int i = 1; i < Contant.childCount; i++) {
			Destroy(Contant.GetChild(i).gameObject);
		}
		foreach (var item in steps) {
			CreateItem(item);
		}
	}

	void CreateItem(LevelManager.StepData data)
	{
		var item = Instantiate(Prefab, Contant, false);
		item.gameObject.SetActive(true);
		item.Step.text = data.step.ToString();
		item.Start.text = data.itrStart.ToString();
		item.End.text = data.itrEnd.ToString();
		item.New.text = data.itrNew.ToString();
	}

	public void OnClickPlusBtn()
	{
		CreateItem( new LevelManager.StepData());
	}

	public void OnClickDestroyBtn(Transform item)
	{
		// The row disappears, but steps changes only when the rows are saved.
		Destroy(item.gameObject);
	}

	/// <summary>
	/// A negative or non-numeric cell number hides the marker, since it names no cell.
	/// </summary>
	public void SelectInputField( InputField input )
	{
		_selectField = input;
		int itr;
		if( int.TryParse( _selectField.text, out itr ) && itr >= 0 ){
			select.gameObject.SetActive(true);
			// Converts the number to a field index, then to a point for the marker.
			select.localPosition = gf.IndexToWorldPoint( gf.field.ItrToIndex( itr ) );
		} else {
			select.gameObject.SetActive(false);
		}
	}

	public void OnClickGameField()
	{
		Vector2 point = gf.GetMousePosition();
		Match3.Index index = gf.WorldPointToIndex( point );
		// Also hides the marker if no field has been focused yet or the click misses the field.
		if( gf.field.IsValidIndex(index) && _selectField ){
			int itr = gf.field.IndexToItr( index );
			_selectField.text = itr.ToString();
			// Gives focus back to the field so its number can be edited right away.
			_selectField.Select();
			select.gameObject.SetActive(true);
			select.localPosition = gf.IndexToWorldPoint( index );
		} else {
			select.gameObject.SetActive(false);
		}
	}
}
