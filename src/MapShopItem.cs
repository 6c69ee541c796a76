/*
 * Offers a pointer-down handler that takes BaseEventData, the signature used by EventTrigger
 * callbacks; its body is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapShopItem : MonoBehaviour
{
    public void OnPointerDown(BaseEventData bed)
    {
    }
}
