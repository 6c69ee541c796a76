using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map's pet: the pet and its animator, its needs and level, the eat room with
/// its plates and showcase, the sleep panel with its lambs and wolves, the training room, the voice
/// recorder and the ball game. Pictures that only show a state (the plus on a free plate, day and
/// night, a lamb, a wolf, the new-record and game-over marks) are labels naming them.
/// </summary>
public static partial class Scenes
{
	// The pet's looped states, and those played once, after which it goes back to Idle.
	static readonly string[] petLoops = { "Idle", "InSleep", "SleepProcess", "Wheal", "Listening", "Talk" };
	static readonly string[] petOnce = { "Eats", "Refuse", "Hungry", "OutSleep", "BallGame" };

	static void MapPet(GameObject canvas, UIMap map)
	{
		var pet = Add<Animator>("Nornemex", null);
		foreach (var state in petLoops)
			pet.AddClip(state, 1f);
		foreach (var state in petOnce)
			pet.AddClip(state, 1.5f, "PlayAnimationIdle");
		pet.defaultState = "Idle";
		Add<AnimationController>(pet.gameObject);
		var pose = Add<PoseLabel>(pet.gameObject);
		pose.label = Label("Pose", pet.gameObject);

		var needs = Add<UIGoTime>("Needs", canvas);
		needs.sliderEat = Add<Slider>("Eat", needs.gameObject);
		needs.sliderMood = Add<Slider>("Sleep", needs.gameObject);
		needs.sliderTraining = Add<Slider>("Training", needs.gameObject);
		var level = Add<UILevel>("PetLevel", canvas);
		level.lineLevel = Add<Image>("Line", level.gameObject);
		level.level = Label("Level", level.gameObject);
		level.levelReward = Label("Reward", level.gameObject);
		map.levelRewardPanel = Add<UILevelRewardPanel>("LevelRewardPanel", canvas, false);
		map.levelRewardPanel.crysatallCount = Label("Gems", map.levelRewardPanel.gameObject);

		EatRoom(canvas, pet);
		SleepPanel(canvas, map, pet);
		TrainingRoom(canvas, pet);
		Voice(canvas, map);
		BallGame(canvas, pet);
	}

	static GameObject Picture(string name, GameObject parent, string shows, bool active = true)
	{
		var go = Obj(name, parent, active);
		Label("Picture", go).text = shows;
		return go;
	}

	/// <summary>
	/// The food list (EatManager, its icons by name) and the eat room: three plates whose "Eat" clip
	/// ends in OnComplite, and the showcase of food to buy.
	/// </summary>
	static void EatRoom(GameObject canvas, Animator pet)
	{
		var food = Add<EatManager>("EatManager", null);
		foreach (var item in food.items)
			item.icon = Resources.Load<Sprite>(item.name);
		var eat = Awakened(Add<UIEatPanel>("UIEatPanel", canvas));
		eat.editorBtn = Obj("EditorButton", eat.gameObject);
		var fly = Prefab("FoodFly", go => go.AddComponent<Image>());
		var plates = new UIEatPlate[3];
		for (int i = 0; i < plates.Length; i++)
		{
			var plate = plates[i] = Add<UIEatPlate>("Plate" + (i + 1), eat.gameObject);
			// The food on the plate is the button that feeds it.
			plate.icon = Add<Image>(Click("Food", plate.gameObject, new UnityEngine.Events.UnityAction[] { eat.Plate1Eat, eat.Plate2Eat, eat.Plate3Eat }[i]).gameObject);
			plate.plus = Picture("Plus", plate.gameObject, "+");
			plate.animator = pet;
			plate.myAnimator = Add<Animator>(plate.gameObject);
			plate.myAnimator.AddClip("Eat", 0.5f, "OnComplite");
			plate.flyObject = fly;
		}
		eat.plate1 = plates[0];
		eat.plate2 = plates[1];
		eat.plate3 = plates[2];
		eat.showcase = Obj("Showcase", eat.gameObject);
		eat.content = Obj("Content", eat.showcase).transform;
		eat.prefabItem = Prefab("EatItem", go => {
			var item = go.AddComponent<UIEatItem>();
			go.AddComponent<Button>().onClick.AddListener(item.BuyEat);
			item.myIcon = Obj("Icon", go).AddComponent<Image>();
			item.myPrice = Obj("Price", go).AddComponent<Text>();
		}).GetComponent<UIEatItem>();
	}

	/// <summary>
	/// Day and night, and the lambs and wolves that LambStart sends at night (their buttons bound to
	/// LambClick and WolfClick).
	/// </summary>
	static void SleepPanel(GameObject canvas, UIMap map, Animator pet)
	{
		var sleep = Add<UISleepPanel>("SleepPanel", canvas, false);
		sleep.nornemexAnimator = pet;
		sleep.sun = Picture("Sun", sleep.gameObject, "day");
		sleep.night = Picture("Night", sleep.gameObject, "night");
		sleep.shadow = Obj("Shadow", sleep.gameObject);
		sleep.btnSleep = Obj("SleepButton", sleep.gameObject);
		var lambs = Add<LambStart>("Lambs", sleep.gameObject);
		lambs.lamb = Sheep("Lamb", "lamb", c => c.LambClick);
		lambs.wolf = Sheep("Wolf", "wolf", c => c.WolfClick);
		map.sleepPanel = sleep;
	}

	static GameObject Sheep(string name, string shows, System.Func<LambController, UnityEngine.Events.UnityAction> click)
	{
		return Prefab(name, go => {
			Label("Picture", go).text = shows;
			var sheep = go.AddComponent<LambController>();
			sheep.animator = go.AddComponent<Animator>();
			go.AddComponent<Button>().onClick.AddListener(click(sheep));
		});
	}

	/// <summary>
	/// The training room: the start button, the run (speed, distance, clock, the button that speeds
	/// up) and the result with its close button.
	/// </summary>
	static void TrainingRoom(GameObject canvas, Animator pet)
	{
		var room = Awakened(Add<UITrainingPanel>("UITrainingPanel", canvas));
		var training = Add<Tranung>("Training", room.gameObject);
		training.myAnimator = pet;
		training.btnStartTraining = Click("StartButton", training.gameObject, training.StartTraning).gameObject;
		training.btnGameBall = Obj("BallButton", training.gameObject);
		var run = training.TraningWindow = Obj("Run", training.gameObject, false);
		training.mySlider = Add<Slider>("Speed", run);
		training.mySlider.maxValue = 2.7f;
		training.textDistance = Label("Distance", run);
		training.textTimerGame = Label("Clock", run);
		Click("Faster", run, training.NornemexAddSpeed);
		var result = training.WinTraningPanel = Obj("Result", training.gameObject, false);
		training.distanceText = Label("Distance", result);
		training.speedText = Label("Speed", result);
		training.timeText = Label("Time", Obj("TimeBox", result));
		training.recordText = Label("Record", result);
		training.NewLabel = Picture("NewRecord", result, "new record", false);
		training.GameOwer = Picture("GameOver", result, "game over", false);
		Click("Close", result, training.HideWinTraningPanel);
	}

	/// <summary>
	/// The voice manager (its voices by animation name, the microphone's listener), the record
	/// panel, the microphone chooser and the message panel.
	/// </summary>
	static void Voice(GameObject canvas, UIMap map)
	{
		var voice = Add<AudioSource>("VoiceManager", null);
		var manager = Add<VoiceManager>(voice.gameObject);
		manager.microListener = Add<AudioSource>("MicroListener", voice.gameObject);
		manager.defaultClips = new[] { "Hello", "Refuse", "HitFace", "Pleasure" }.Select(Resources.Load<AudioClip>).ToList();
		map.recordPanel = Add<UIRecordPanel>("RecordPanel", canvas, false);
		map.microphonePanel = Add<UIMicrophonePanel>("MicrophonePanel", canvas, false);
		map.microphonePanel.content = Obj("Content", map.microphonePanel.gameObject).transform;
		map.microphonePanel.prefab = Prefab("MicroItem", go => {
			go.AddComponent<UIMicroItem>().microName = Obj("Name", go).AddComponent<Text>();
		}).GetComponent<UIMicroItem>();
		map.messagePanel = Add<UIMessagePanel>("MessagePanel", canvas, false);
		map.messagePanel.message = Label("Message", map.messagePanel.gameObject);
	}

	/// <summary>
	/// The ball game's world, seen by its own camera on a picture of the map: the ball (body and
	/// collider) and the target in the pet's paws (a trigger tagged BallTarget). The world's origin
	/// puts the ball's caught place (BallGameController.positionInTarget) in the target.
	/// </summary>
	static void BallGame(GameObject canvas, Animator pet)
	{
		var game = Add<BallGameController>("BallGame", null);
		game.transform.position = new Vector3(0f, 0f, -12f);
		game.animator = pet.GetComponent<AnimationController>();
		game.UICamera = Add<Camera>("BallCamera", game.gameObject);
		game.rawImage = Obj("BallView", canvas, false);
		game.ball = Obj("Ball", game.gameObject, false);
		Add<Ball>(game.ball);
		Add<Rigidbody>(game.ball);
		Add<SphereCollider>(game.ball).radius = 0.25f;
		var target = Add<SphereCollider>("BallTarget", game.gameObject);
		target.isTrigger = true;
		target.tag = "BallTarget";
		target.transform.position = new Vector3(-0.3f, -1.2f, -4f);
		game.target = target.gameObject;
	}
}

/// <summary>
/// The renderer's stand-in for the pet's model: the animation it plays, as a label.
/// </summary>
public class PoseLabel : MonoBehaviour
{
	public Text label;

	void LateUpdate()
	{
		var clips = GetComponent<Animator>().GetCurrentAnimatorClipInfo(0);
		label.text = clips.Length > 0 ? clips[0].clip.name : "";
	}
}
