/*
 * Hides the target image while the toggle is on and shows it while off. Awake applies the toggle's
 * starting state and uses its own Image when no target is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToggleSwichImage : MonoBehaviour
{

    public Image target;

    void Awake()
    {
        if (target == null)
        {
            target = GetComponent<Image>();
        }

        Toggle toggle = GetComponent<Toggle>();
        if (toggle != null)
        {
            OnValueChanged(toggle.isOn);
        }
    }


    public void OnValueChanged(bool value)
    {
        if (target != null)
        {
            target.enabled = !value;
        }
    }
}
