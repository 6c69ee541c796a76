/*
 * Popup that tells the player which conditions unlock a city area. It is reached through a static
 * instance set in Awake, which falls back to a scene search.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupBeautyCloudPanel : UIBasePanel 
{
    public Text text;

	private static UIPopupBeautyCloudPanel _inst;
    public static UIPopupBeautyCloudPanel inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType<UIPopupBeautyCloudPanel>();
            }

            return _inst;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _inst = this;
    }

    /// <summary>
    /// Does nothing while any panel is current. For example, ShowPart(3, 500, 2) fills {0}, {1} and
    /// {2} with the area, the beauty value and the level, in either the translated text or the
    /// built-in English text.
    /// </summary>
    public void ShowPart(int area, int beauty, int level)
    {
        if(UIBasePanel.HaveCurrent() || UIBasePanel._current == this)
        {
            return;
        }
        var result = string.Empty;
        if(I2.Loc.LocalizationManager.TryGetTermTranslation("PopUpBeautyClaud", out result))
        {
            result = string.Format(result, area, beauty, level);
            
        }
        else
        {
            result = string.Format("Area {0} will open when the city reaches {1} and beauty you get to the {2} level.", area, beauty, level);
        }
        text.text = result;
        Show();
    }
}
