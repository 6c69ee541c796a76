/*
 * Shows only the child object that matches the selected level's location and hides all the others,
 * using the first child when the location has no matching child.
 */
using UnityEngine;

public class LocationSelectChild : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{	
		Transform t = transform;
		int loc = LevelManager.inst.selectLevelData.location;
		// With 3 children and location 5, loc becomes 0 and only the first child stays active.
		if(loc >= t.childCount)
		{
			loc = 0;
		}
		
		for (int i=0;i<t.childCount;i++)
		{
			t.GetChild (i).gameObject.SetActive (i == loc);
		}
	}
}
