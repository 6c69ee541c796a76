/*
 * Declares a task panel that only inherits UIBasePanel's behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITasksPanel : UIBasePanel
{
}
