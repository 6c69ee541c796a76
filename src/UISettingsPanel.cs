/*
 * Settings dialog. Start loads the sound and music slider levels from player preferences, and the
 * slider handlers pass new values to the save system. The buttons open the name and language
 * panels, log out, or open external pages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;


public class UISettingsPanel : UIBasePanel
{

    public Slider soundSlider;
    public Slider musicSlider;

	void Start () 
    {
        // A missing preference defaults to 1, so on a fresh install both sliders start at 1.
        soundSlider.value = PlayerPrefs.GetFloat("sfxMute", 1);
        musicSlider.value = PlayerPrefs.GetFloat("musicMute", 1);
	}

    public void SoundScrollBarValueChange()
    {
        GameSave.inst.SetSfx(soundSlider.value);
    }


    public void MusicScrollBarValueChange()
    {
        GameSave.inst.SetMusic(musicSlider.value);
    }

    protected override void OnShow()
    {


        base.OnShow();
    }

    public void OnClickChangeName()
    {
        UIEnterNamePanel.inst.ShowNext();
    }

    public void OnClickLanguage()
    {
        UILanguagePanel.current.ShowNext();
    }






    public void OnClickLogOUT()
    {
        SocialManager.inst.LogOUT();
    }


    public void Help()
    {
        // The connection check runs only if that message object exists, and the page opens either
        // way.
        if (UINoInternerMsg.inst)
        {
            UINoInternerMsg.inst.CheckInternet();
        }

       
        Application.OpenURL("http://www.studio.example/contact-us");
    }


    public void Repotr()
    {
        if (UINoInternerMsg.inst)
        {
            UINoInternerMsg.inst.CheckInternet();
        }

       
        Application.OpenURL("http://www.studio.example/contact-us");
    }


    public void Rate()
    {
        if (UINoInternerMsg.inst)
        {
            UINoInternerMsg.inst.CheckInternet();
        }


        // The rate event is sent before the store page is opened.
        Analitics.SendEvent("rate");

        Application.OpenURL("market://details?id=com.example.sweetcity");
    }


    public void OtherGames()
    {
        if (UINoInternerMsg.inst)
        {
            UINoInternerMsg.inst.CheckInternet();
        }

       
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

}
