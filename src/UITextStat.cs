/*
 * Shows a statistic's value as text. Start writes the current value, and while the component is
 * enabled each reported change rewrites it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextStat : MonoBehaviour 
{
    private Text label;

    public string statName;

    /// <summary>
    /// Reads and writes go through this guard, so a missing Text component gives empty text and
    /// ignores writes.
    /// </summary>
    public string text
    {
        get
        {
            return label != null ? label.text : string.Empty;
        }
        set
        {
            if (label != null)
                label.text = value;
        }
    }


    void Awake()
    {
        if (label == null)
        {
            label = GetComponent<Text>();
        }
    }

    protected virtual void Start()
    {
        RefreshLabel(GameStatistic.inst.GetStatValue(statName));
    }


    void OnDisable()
    {
        GameStatistic.inst.UnregisterCallback(statName, RefreshLabel);
    }


    protected virtual void OnEnable()
    {
        GameStatistic.inst.RegisterCallback(statName, RefreshLabel);
    }

    /// <summary>
    /// Subclasses can override this to change the shown format.
    /// </summary>
    protected virtual void RefreshLabel(float value)
    {
        text = value.ToString();
    }




}
