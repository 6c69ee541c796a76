/*
 * While Pressed is held and the button is interactable, scrolls the given ScrollRect horizontally
 * by Speed normalized units per second; at a Speed of 0.1, the whole range takes 10 seconds. The
 * sign of Speed sets the direction. The button disables itself at the end it scrolls toward, or
 * when no scroll is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonScroll : MonoBehaviour {
	Button button;

	public ScrollRect scroll { get; set;}

	public float Speed = 0.1f;

	// Use this for initialization
	void Start () {
		button = GetComponent<Button>();
	}

    public bool Pressed { private get; set; }
	// Update is called once per frame
	void Update () {
        if(scroll == null)
        {
            button.interactable = false;
            return;
        }

		if (Pressed && button.interactable )
        {
			scroll.horizontalNormalizedPosition += Speed*Time.deltaTime;
		} else {
            // Pressed is cleared once the button stops being interactable, so reaching the end
            // ends the press.
            Pressed = false;
		}

        if (Speed < 0)
        {
            button.interactable = scroll.horizontalNormalizedPosition > 0;
        }
        else
        {
            button.interactable = scroll.horizontalNormalizedPosition < 1;
        }
    }
}
