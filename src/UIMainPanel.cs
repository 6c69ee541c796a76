/*
 * The main screen panel. It manages notification badges for the shop, achievements and tasks, and
 * toggles two modes, voice repeat and the ball game. Each badge counts new shop items,
 * achievements completed, or new completed quests; it is hidden at zero and shows the count
 * otherwise, and the Reset methods mark new items old. Start sends a statistic, hides the facebook
 * button and the arrow, stores the current level under ShopLevel, clears LevelCompliteBuilding and
 * computes the badges.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMainPanel : UIBasePanel {
	
	public GameObject rewardBtn;
	public GameObject arrow;
	public GameObject facebookCristallButton;
	public GameObject notificationAchivement; 
	public Text notificationAchivementText; 
	public GameObject notificationTask;
	public Text notificationTaskText;
	public GameObject notificationShop;
	public Text notificationShopText;
	public Image repeatCheker;
	public Image ballChecker;
	
	private void OnEnable()
	{
		rewardBtn.SetActive(false);
	}
	
	void Start()
	{
        GameStatistic.inst.SendVar("MyTask",1);
        
		facebookCristallButton.SetActive(false);
		if(SocialManager.inst.social == SocialManager.SocialType.mobile)
		{
		}
		
		arrow.SetActive(false);
		PlayerPrefs.SetInt("ShopLevel", GameSave.inst.currentLevel);
		
		AchievmentNotificationCalc();
		GameData.inst.LevelCompliteBuilding = null;
		// Called by method name 0.1 seconds later, so renaming TaskNotificationCalc breaks it.
		Invoke("TaskNotificationCalc", 0.1f);
	}
	
	public void ShopNotificationCalc()
	{
		int count = 0;
		foreach(ShopDataBase.ItemData item in ShopDataBase.inst._items)
		{ 
			if(item.isNew)
				count++;
		}
		
		if (count == 0)
		{
			notificationShop.SetActive(false);
		}else
		{
			notificationShop.SetActive(true);
			notificationShopText.text  = count.ToString();
		}
	}
	
	public void ResetShopNotification(){
		
		foreach(ShopDataBase.ItemData item in ShopDataBase.inst._items)
		{ 
			if (item.isNew){
				item.Old();
			}
		}		
	}
	
	public void AchievmentNotificationCalc()
	{
		int count = 0;
		foreach(AchievementsManager.Achievement achievement in AchievementsManager.inst.GetItems())
		{ 
			if (achievement.isCompleteCur)
				count++;
		}
		if (count == 0)
		{
			notificationAchivement.SetActive(false);
		}else
		{
			notificationAchivement.SetActive(true);
			notificationAchivementText.text  = count.ToString();
		}
	}
	public void TaskNotificationCalc()
	{
		int count = 0;
		foreach(QuestData quest in QuestManager.inst.complited)
		{ 
			if(quest.isNew)
				count++;
		}
		
		if (count == 0)
		{
			notificationTask.SetActive(false);
		}else
		{
			notificationTask.SetActive(true);
			notificationTaskText.text  = count.ToString();
		}
	}
	public void ResetTaskNotification(){
		
		foreach(QuestData quest in QuestManager.inst.complited)
		{ 
			if (quest.isNew){
				quest.Old();
			}
		}
		
	}

	void LateUpdate () {
	}
	
	public void OnClickRepeat()
	{
		// A running ball game is toggled through OnKlckBallGame before repeat is toggled.
		if (BallGameController.inst.playInBall)
		{
			OnKlckBallGame();
		}
		
		if (repeatCheker != null && VoiceManager.inst != null)
		{
			// The checker image mirrors the repeat state, and switching repeat off also resets the
			// animation state.
			if (VoiceManager.inst.repeatengOn == false)
			{
				VoiceManager.inst.RepeatOn();
				repeatCheker.enabled = true;
			}
			else
				if (VoiceManager.inst.repeatengOn == true)
			{
				VoiceManager.inst.RepeatOff();
				repeatCheker.enabled = false;
				if (AnimationController.inst != null)
					AnimationController.inst.CleanState();
			}
											
		}
	}
	
	
	
	public void OnKlckBallGame()
	{
		// Repeat mode is switched off through OnClickRepeat before the ball game is toggled.
		if (VoiceManager.inst.repeatengOn)
		{
			OnClickRepeat();
		}
		if (repeatCheker != null && BallGameController.inst != null)
		{
			if (!BallGameController.inst.playInBall)
			{ 
				ballChecker.enabled = true;
				// The start and stop callbacks are invoked here, but the playInBall flag itself is
				// not changed in this method.
				BallGameController.inst.startPlayInBall.Invoke();
			}
			else
				if (BallGameController.inst.playInBall)
			{
				ballChecker.enabled = false;
				BallGameController.inst.stopPlayInBall.Invoke();
				if (AnimationController.inst != null)
					AnimationController.inst.CleanState();
			}
		}
		
		
	}
	
	
	public void OnClickRec(string nameanim)
	{
		VoiceManager.inst.RecAudioStart(nameanim);
	}
	
	public void OnClickPlay(string nameanim)
	{
		VoiceManager.inst.PlayClip(nameanim);
	}
}
