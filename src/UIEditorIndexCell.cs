/*
 * On enable, numbers the cell labels from 1 upward using child 0 as a template. It clones labels
 * up to numCells and hides any surplus ones rather than destroying them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEditorIndexCell : MonoBehaviour
{
	void OnEnable()
	{
		var gf = FindObjectOfType<GameField>();
		var template = transform.GetChild(0).GetComponent<Text>();
		int cells = gf.field.numCells;
		var len = Mathf.Max( gf.field.numCells, transform.childCount );
		for (int i = 1; i < len; i++) {
			if( i >= transform.childCount ){
				var label = Instantiate( template, transform, false );
				label.text = i.ToString();
			} else {
				transform.GetChild(i).gameObject.SetActive( i < cells );
			}
		}
	}
}
