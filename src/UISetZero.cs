/*
 * On Awake, zeroes the element's anchored position and, unless HideOnAwake is off, deactivates it.
 */
using UnityEngine;

public class UISetZero : MonoBehaviour 
{

    public bool HideOnAwake = true;

    void Awake()
    {
        (transform as RectTransform).anchoredPosition = Vector2.zero;

        if (HideOnAwake)
        {
            gameObject.SetActive(false);
            enabled = false;
        }
    }



}
