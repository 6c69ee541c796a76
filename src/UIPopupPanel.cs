/*
 * Adds nothing to UIBasePanel; it is a plain popup component type.
 */
using UnityEngine;

public class UIPopupPanel : UIBasePanel 
{
}
