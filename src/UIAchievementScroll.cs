using UnityEngine;

/// <summary>
/// This component has no behaviour.
/// </summary>
public class UIAchievementScroll : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
