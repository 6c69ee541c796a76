/*
 * Picks the scene background sprite for the selected level's location from Resources, using the
 * first background when none exists for that location.
 */
using UnityEngine;

public class BGLocation : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer> ();
		int loc = LevelManager.inst.selectLevelData.location;
		// The asset name is "bg_" plus the location number, so location 3 loads "bg_3".
		Sprite spr = Resources.Load<Sprite> ("bg_" + loc);
		if(spr != null)
		{
			sr.sprite = spr;
		}
		else
		{
			sr.sprite = Resources.Load<Sprite> ("bg_0");
		}
	}
}
