/*
 * Fills its text with the dialog manager's line for the chosen event on Start and on each enable,
 * and leaves it unchanged when no manager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextDialog : MonoBehaviour 
{

    public DialogEvent dialogEnvet;

    Text text;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    public void OnEnable()
    {
        RefreshText();
    }

    public void RefreshText()
    {
        if (DialogMan.inst)
            text.text = DialogMan.inst.GetText(dialogEnvet);
    }


	void Start () 
    {
      RefreshText();
	}
	

}
