/*
 * The play button opens the comics; Start does nothing.
 */
using UnityEngine;

public class UIMainMenu : MonoBehaviour {

    public UIComics Comics;

	void Start () 
	{
	
	}
    public void OnPlayClick()
    {
        Comics.Show();
    }
}
