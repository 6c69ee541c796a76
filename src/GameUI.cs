/*
 * UI hub for the game scene that exposes the level's panels through the static current, which
 * tracks the enabled instance. It opens the start panel shortly after load, and when a game ends
 * it chooses between the extra-steps offer and the summary.
 */
using UnityEngine;

public class GameUI : MonoBehaviour {
	public UISammaryPanel SummaryPanel;
	public UIOutStepsPanel OutStepsPanel;
	public UIPausePanel PausePanel;
	public UILoseLifePanel LosLifePanel;
	public UIRequirementBar RequirementBar;
	public UIStartLevelPanel StartLevelPanel;
	public UIPowerUpBuyPanel PowerUpBuyPanel;
	public UISettingsPanel settingsPanel;
	public UISettingPanelVK settingsPanelVk;
	public RectTransform fxContainer;
	
	private int offerStepsCount = 0;

	public UIBasePanel MainPanel;

	public static GameUI current { get; private set; }

	private void OnDisable () {
		
		// Cleared so that other code does not reach the panels of a disabled UI.
		current = null;
	}

	private void OnEnable () {
		current = this;
	}
	
	private void Start() {
		MainPanel.visible = false;
		// The start panel appears 0.5 s after Start, counted in scaled time.
		Invoke("ShowStart", 0.5f);
	}

	private void ShowStart()
	{
		StartLevelPanel.Show();
	}

	public void OnEndGame() {
		// The extra-steps offer appears only for levels that are not timed, have run out of steps
		// and still have requirements open. Timed or completed levels go straight to the summary.
		if (!Level.current.isTimeMainReq && Level.current.isOutSteps && !Level.current.isCompleteAllReq) {
			offerStepsCount++;
			OutStepsPanel.Show();
		} else {
			SummaryPanel.ShowPanel();
		}
	}

	public void OnClickPausa() {
		PausePanel.Show();
	}

	public void PlaySfxBtnClick() {
		Sounds.inst.ButtonClick();
	}

	public void OpenSettings() {
		// Both the vk and fb social types open settingsPanelVk; any other type opens
		// settingsPanel.
		switch (SocialManager.inst.social)	{
		case SocialManager.SocialType.vk:
			settingsPanelVk.ShowNext();
			break;
		case SocialManager.SocialType.fb:
			settingsPanelVk.ShowNext();
			break;
		default:
			settingsPanel.ShowNext();
			break;
		}
	}
}
