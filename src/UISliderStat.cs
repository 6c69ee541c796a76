/*
 * Holds only a statistic name, empty by default.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISliderStat : MonoBehaviour
{

    public string statName = string.Empty;
}
