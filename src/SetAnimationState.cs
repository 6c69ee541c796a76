/*
 * Sets an Animator integer parameter "state" to a chosen value while the object is enabled, and
 * sets it back to 0 when the object is disabled.
 */
using UnityEngine;

public class SetAnimationState : MonoBehaviour
{
	public Animator animator;
	
	public int enabledState;
	
	private const int DEFAULT_STATE = 0;
	// Use this for initialization
	void Awake ()
	{
	    // This replaces any Animator set in the Inspector with the one on this object. Awake runs
	    // before OnEnable, so the value is ready there.
	    animator = GetComponent<Animator>();	    
	}
	
	void OnEnable()
	{
		if(animator)
			animator.SetInteger("state", enabledState);
	}
	
	void OnDisable()
	{
		if(animator)
			animator.SetInteger("state", DEFAULT_STATE);
	}
}
