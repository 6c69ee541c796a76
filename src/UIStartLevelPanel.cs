/*
 * Pre-level dialog. Start shows the one-based level number through the localized Level term. Play
 * hides the dialog, shows the main game panel and starts the level, and close returns to the map
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStartLevelPanel : UIBasePanel 
{
  

    [SerializeField]
    private Text levelText;

    [SerializeField]
    private RectTransform mainPanel;
    [SerializeField]
    private RectTransform connectPanel;


	void Start () {
        levelText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Level"), LevelManager.inst.selectLevel + 1);
	}


    public void OnPlayClick()
    {
        Hide();
        GameUI.current.MainPanel.ShowQueue();
        Level.current.StartLevel();
    }




    public void OnConnectClick()
    {
        SocialManager.inst.Login();
    }
        


    public void HideConnectPanel()
    {
    }



    public void OnCloseClick()
    {
        Hide();
        LoadingMenager.inst.Load("Map");
    }


}
