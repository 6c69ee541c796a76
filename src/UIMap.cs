/*
 * Controls the map screen. It holds the map's panels and exposes the live instance as current
 * between OnEnable and OnDisable. Start resets statistics, polls for social gifts, shows the
 * no-lives panel if canShowNoLives was set, notifies the tutorial and sets up the daily bonus.
 * StartLevel checks canPlay, shows the store prompt past the last level, and otherwise selects the
 * level and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIMap: MonoBehaviour {
	public static UIMap current { get; private set; }
	/// <summary>
	/// Start reads and clears this flag, so the no-lives panel appears once for each time the flag
	/// is set.
	/// </summary>
	public static bool canShowNoLives = false;
	public UIFacebookFriendsLives livePanel;
	public UIFacebookPanel facebookPanel;
	public UIBasePanel noMoreLivesPanel;
	public UIBasePanel noMoneyPanel;
	public UIFacebookFriendsPanel uIFacebookFriendsPanel;
	public UISettingsPanel settingsPanel;
	public UISettingPanelVK settingsPanelVk;
	public UIBasePanel fullLifePanel;
	public UIRewardVideoPanel rewardVideoPanel;
	public UIGetMoreLivesPanel moreLifesPanel;
	public UIGetMoreLivesExtendPanel moreLifesExtendPanel;
	public UIGotRewardPanel yourRewardPanel;
	public UIBasePanel noMoreLevels;
	public UIMainPanel mainPanel;
	public UIDailyBonusPanel dailyBonusPanel;
	public UIGotFreeLifePanel gotFreeLife;
	public UIRecordPanel recordPanel;
	public UIMicrophonePanel microphonePanel;
	public UIMessagePanel messagePanel;
	public UIRoomEditPanel roomEditorPanel;
	public UIQuestPanel questpanel;
	public UISleepPanel sleepPanel;
	public UIIndicatorsPanel indicatorsPanel;
	public UITalkingPanel talkingPanel;
	public UILevelRewardPanel levelRewardPanel;

	/// <summary>
	/// Hides the video and more-lives panels when present. It then shows either the free-life
	/// panel, whose show adds a life, or the coin reward panel.
	/// </summary>
	public void GotReward(bool life = false) {

		if (rewardVideoPanel)
			rewardVideoPanel.Hide();
		if (moreLifesPanel)
			moreLifesPanel.Hide();

		if (life)
			gotFreeLife.Show();
		else
			yourRewardPanel.Show();
	}

	void OnDisable() {
		current = null;
	}

	void OnEnable() {
		current = this;
	}

	void Start() {
		if (GameStatistic.inst != null)
		{
			GameStatistic.inst.Reset();
		}

        // GetGift is called by name, first after 1 second and then every 30 seconds.
        InvokeRepeating("GetGift", 1, 30);

        if (canShowNoLives) {
			noMoreLivesPanel.Show();
			canShowNoLives = false;
		}

		if (TutorialMan.inst) {
			TutorialMan.inst.Load();
			TutorialMan.inst.Notify(TutorialEvent.EnterMap);
		}

		if (SocialManager.inst.VkLives.Count > 0) {
		}

		ShowDailyBonus();
	}

	private void ShowDailyBonus() {
        // The first run keeps its day, so the days count from it.
        GameSave.inst.lastBonus = GameSave.inst.lastBonus;
        DateTime lastTime = DateTime.Parse(GameSave.inst.lastBonus);
       
        // today is midnight of the local date, so the difference counts days; for example, a
        // lastBonus of yesterday's date gives 1.
        DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

        Debug.Log("lasttime:"+lastTime+" total days:"+(today-lastTime).TotalDays);
        // Setup gets 0 when no day has passed. Otherwise, with 7 items, a dailyBonus of 6 gives 6
        // % 7 + 1 = 7, and a dailyBonus of 7 gives 1.
        var days = (int)(today - lastTime).TotalDays;
        // A new day offers the day after the last one claimed; after the panel's last day the week
        // starts again at day 1.
			dailyBonusPanel.Setup(days > 0 ? GameSave.inst.dailyBonus % dailyBonusPanel.items.Count + 1 : 0);
	}

    void GetGift() {

        // Mobile and facebook logins poll the same GetGift; other social types are not polled.
        if (SocialManager.inst.social == SocialManager.SocialType.mobile && SocialManager.inst.isLoggin)
        {
            SocialManager.inst.GetGift();
        }
        if (SocialManager.inst.social == SocialManager.SocialType.fb && SocialManager.inst.isLoggin)
        {
            SocialManager.inst.GetGift();
        }
    }

    public void SelectLevel(int index) {
		LevelManager.inst.selectLevel = index;
	}

	public void CheckStore() {
		Application.OpenURL("market://details?id=com.jaldator.sweetcity");
		noMoreLevels.Hide();
	}

	public void StartLevel() { 
        StartLevel(GameSave.inst.currentLevel);
    }

    public void StartLevel(int level) { 
		// When canPlay is false, the no-lives panel opens and a NoLive event records the current
		// level.
		if (GameSave.inst.canPlay) {
			// Once the last level is won currentLevel equals the level count: no next level, so the
			// store prompt appears.
			if (GameSave.inst.currentLevel >= LevelManager.inst.GetLevelsCount(0)) {
				noMoreLevels.Show();
			} else {
				GameSave.inst.root.levelStat.replay = false;
				// The level argument picks the level to load, while the end-of-levels check above
				// uses currentLevel.
				LevelManager.inst.selectLevel = level;
				LoadingMenager.inst.Load("Game");
				if (TutorialMan.inst)
					TutorialMan.inst.Notify(TutorialEvent.PlayGame);
			}
		} else {
			noMoreLivesPanel.Show();
			var parameters = new Dictionary<string, object>();
			parameters.Add("lvl", GameSave.inst.currentLevel);
			Analitics.SendEvent("NoLive", parameters);
		}
	}


	/// <summary>
	/// Adds 1000 coins at no cost.
	/// </summary>
	public void OnMoneyPlusBtnClick() {
		GameSave.inst.numMoney += 1000;
	}

	public void PlaySfxBtnClick(){
		Sounds.inst.ButtonClick();
	}
	public void PlayBayCrystalSfx(){
		Sounds.inst.Play("buying_crystal");
	}
	public void PlayWindowClose(){
		Sounds.inst.Play("window_close_ed");
	}
	public void PlayWindowOpen(){
		Sounds.inst.Play("window_open_ed");
	}

    public void OnGetMoreLifesClick()
    {
            moreLifesExtendPanel.Show();
    }

    public void OpenSettings()
    {
        // Both vk and fb open settingsPanelVk; any other type opens settingsPanel.
        switch (SocialManager.inst.social)
        {
            case SocialManager.SocialType.vk:
                settingsPanelVk.Show();
                break;
            case SocialManager.SocialType.fb:
                settingsPanelVk.Show();
                break;
            default:
                settingsPanel.Show();
                break;
        }
    }
}
