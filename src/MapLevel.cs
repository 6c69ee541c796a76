/*
 * Labels a map level marker with its one-based number, raises the shared maxLevelIndex, and hides
 * markers at or beyond LevelManager.GetLevelsCount(0). A click forwards the index to UIMap.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLevel : MonoBehaviour
{
    public static int maxLevelIndex = -1;
	public int indexLevel;
	TextMesh indexText;

	void Awake()
	{
	}
	void Start ()
	{
		// maxLevelIndex is raised before the range check, so hidden markers still count toward it.
		maxLevelIndex = Mathf.Max (indexLevel, maxLevelIndex);
		indexText = GetComponentInChildren<TextMesh>();
        
		if (indexText != null)
			indexText.text = (indexLevel+1).ToString ();

		if (indexLevel >= LevelManager.inst.GetLevelsCount (0)) {
			gameObject.SetActive (false);
			return;
		}
	}

    public void OnClick()
    {
        if (UIMap.current)
            UIMap.current.SelectLevel(indexLevel);
    }

}
