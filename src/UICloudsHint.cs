/*
 * Fills this object's Text with the line DialogMan gives for the set dialog event, each time
 * RefreshText is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICloudsHint : MonoBehaviour
{
    public DialogEvent dialogEnvet;

    Text text;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    public void RefreshText()
    {
        if (DialogMan.inst && text)
        {
            text.text = DialogMan.inst.GetText(dialogEnvet);
        }
    }
}
