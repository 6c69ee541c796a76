/*
 * Shows a named PlayerData value in a Text and keeps it current by listening for changes to that
 * name while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Exp;

public class UIPlayerDataText : MonoBehaviour
{
    private Text label;

    public string dataName;

    /// <summary>
    /// Reads return an empty string and writes are ignored when the object has no Text component.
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
            {
                label.text = value;
            }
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

        // Start sets the value once because the registration only reacts to later changes.
        RefreshLabel(Exp.PlayerData.Get(dataName));
    }

    void OnDisable()
    {
        Exp.PlayerData.Unregister(dataName, RefreshLabel);
    }

    protected virtual void OnEnable()
    {
        Exp.PlayerData.Register(dataName, RefreshLabel);
    }

    protected virtual void RefreshLabel(float value)
    {
        text = value.ToString();
    }
}
