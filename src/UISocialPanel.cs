/*
 * Exposes the live instance as current from Awake, and on destroy clears it only if it still
 * points here.
 */
using UnityEngine;

public class UISocialPanel : UIBasePanel 
{

    public static UISocialPanel current { private set; get; }

	// Use this for initialization
	protected override void Awake () 
    {
        base.Awake();
        current = this;
	}


    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (current == this) current = null;
    }

}
