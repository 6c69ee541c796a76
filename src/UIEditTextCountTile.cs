/*
 * Shows how many tiles carry targetFlag, refreshing when GameField reports a change for that flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEditTextCountTile : MonoBehaviour
{
	public Match3.CellFlag targetFlag;

	private Text text;
	private GameField gf;

	void Start()
	{
		text = GetComponent<Text>();
		gf = FindObjectOfType<GameField>();
		gf.OnChangeFieldByTileEvent += OnChangeFieldByTile;
		// Fills the text once, since the event fires only on later changes.
		OnChangeFieldByTile( targetFlag );
	}

	void OnDestroy()
	{
		if( gf ){
			gf.OnChangeFieldByTileEvent -= OnChangeFieldByTile;
		}
	}

	private void OnChangeFieldByTile( Match3.CellFlag flag )
	{
		if( targetFlag == flag ){
			text.text = gf.GetTileCount(flag).ToString();
		}
	}
}
