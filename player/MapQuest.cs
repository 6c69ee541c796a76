/*
 * Builds the map's quest, mission, achievement, dialog and settings UI under the canvas, wiring
 * each component's fields to child objects made by Obj, Label, Add and Prefab. Row templates are
 * prefabs, and the quest row's template nests a reward template of its own. Buttons come from
 * ButtonLabel, which pairs Click's handler binding with a localised label. The language toggles
 * are made from whatever languages LocalizationManager reports, so their count follows the
 * localisation data.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map's quests and missions, achievements, the pet's dialog text, and the settings with the
/// language and name panels.
/// </summary>
public static partial class Scenes
{
	static void MapQuest(GameObject canvas, UIMap map)
	{
		// Reuses a SpriteCollection if one exists, else makes one; Concat appends the crown, so
		// sprites already added elsewhere stay in the array.
		var sprites = Object.FindObjectOfType<SpriteCollection>() ?? Add<SpriteCollection>("SpriteCollection", null);
		sprites.sprites = sprites.sprites.Concat(new[] { Resources.Load<Sprite>("gold_crown") }).ToArray();

		// Quests: the list (an item a quest: name, Go or Take, rewards), the pet's talk, the mission bars.
		map.questpanel = Add<UIQuestPanel>("QuestPanel", canvas, false);
		map.questpanel.contant = Obj("Content", map.questpanel.gameObject).transform;
		// Each quest row carries its own reward template, so a row can make as many reward items
		// as its quest has.
		map.questpanel.prefab = Prefab("QuestItem", go => {
			var item = go.AddComponent<UIQuestPanelItem>();
			item.nameQuest = Obj("Name", go).AddComponent<Text>();
			item.buttonRun = ButtonLabel("Run", go, "QuestRun", item.ClickRun).transform;
			item.buttonTake = ButtonLabel("Take", go, "QuestTake", item.ClickTake).transform;
			item.context = Obj("Rewards", go).transform;
			item.prefabReward = Prefab("RewardItem", r => {
				var reward = r.AddComponent<UIRewardItem>();
				reward.rewardCount = Obj("Count", r).AddComponent<Text>();
				reward.rewardImage = Obj("Icon", r).AddComponent<Image>();
			}).GetComponent<UIRewardItem>();
		}).GetComponent<UIQuestPanelItem>();
		map.talkingPanel = Add<UITalkingPanel>("TalkingPanel", canvas, false);
		map.talkingPanel.talkingText = Label("Text", map.talkingPanel.gameObject);
		var missions = Add<MissionsManager>("Missions", canvas);
		missions.bar1 = Obj("Bar1", missions.gameObject);
		missions.bar2 = Obj("Bar2", missions.gameObject);
		missions.bar3 = Obj("Bar3", missions.gameObject);
		missions.prefab = Prefab("MissionItem", go => {
			go.AddComponent<MissionItem>().level = Obj("Level", go).AddComponent<Text>();
		}).GetComponent<MissionItem>();

		// Achievements: the first row is the template the panel copies for each achievement.
		var achievements = Add<UIAchievementsPanel>("AchievementsPanel", canvas, false);
		achievements.content = Obj("Content", achievements.gameObject).transform;
		// The single row is the template, placed under Content itself rather than made as a
		// prefab.
		var row = Add<UIAchievementItem>("Achievement", achievements.content.gameObject);
		row.crystal = Label("Crystal", Obj("Reward", row.gameObject));
		row.cubs = Obj("Levels", row.gameObject).transform;
		// Makes Level1 and Level2 under Levels, each with a Done child.
		for (int i = 0; i < 2; i++)
			Obj("Done", Obj("Level" + (i + 1), row.cubs.gameObject));
		row.button = ButtonLabel("PickUp", row.gameObject, "QuestTake", row.ButtonClickPickUp);

		Add<UITextDialog>(Label("PetDialog", canvas).gameObject);

		// Settings: the sliders' and toggles' events bound as in the scene.
		var settings = Add<UISettingsPanel>("SettingsPanel", canvas, false);
		settings.soundSlider = Add<Slider>("Sound", settings.gameObject);
		// The slider's value is dropped and the handler is called with no argument.
		settings.soundSlider.onValueChanged.AddListener(v => settings.SoundScrollBarValueChange());
		settings.musicSlider = Add<Slider>("Music", settings.gameObject);
		settings.musicSlider.onValueChanged.AddListener(v => settings.MusicScrollBarValueChange());
		map.settingsPanel = settings;
		var language = Awakened(Add<UILanguagePanel>("LanguagePanel", canvas));
		language.group = Obj("Group", language.gameObject).transform;
		foreach (var name in LocalizationManager.GetAllLanguages())
		{
			var toggle = Add<Toggle>(name, language.group.gameObject);
			// Set before the listener is added, so clearing the toggle calls no UISelectLanguage
			// handler.
			toggle.isOn = false;
			toggle.onValueChanged.AddListener(Add<UISelectLanguage>(toggle.gameObject).OnValueChanged);
			Label("Label", toggle.gameObject).text = name;
		}
		var enterName = Awakened(Add<UIEnterNamePanel>("EnterNamePanel", canvas));
		enterName.input = Add<InputField>("Input", enterName.gameObject);
		enterName.btnClose = Obj("Close", enterName.gameObject);
	}

	/// <summary>
	/// A button bound to its handler, with its localised label.
	/// </summary>
	static Button ButtonLabel(string name, GameObject parent, string term, UnityEngine.Events.UnityAction click)
	{
		var button = Click(name, parent, click);
		// The Localize term sets the label's text, so the term has to be one the localisation data
		// defines.
		Add<Localize>(Label("Text", button.gameObject).gameObject).Term = term;
		return button;
	}
}
