/*
 * Adds nothing to UIBasePanel; Start and Update are empty.
 */
using UnityEngine;
using DG.Tweening;

public class UIIndicatorsPanel : UIBasePanel {
	
	void Start () {
	}

	void Update () { 
	}
}
