/*
 * Uses the settings panel behavior unchanged under its own type name.
 */
using UnityEngine;

public class UISettingPanelVK : UISettingsPanel 
{



}
