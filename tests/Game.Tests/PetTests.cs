using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The pet on the map: feeding, sleep, training, needs over time, voice and the ball
/// game, through the player's scene builders and typed commands.
/// </summary>
public class PetTests : GameTest
{
	int money;

	public PetTests()
	{
		Start();
	}

	// Each start (and restart) also waits for the map's gold, which pays its coins when it goes,
	// five seconds in; money is then the coins to count from.
	protected override void Start(bool boot = true)
	{
		base.Start(boot);
		while (UnityEngine.Object.FindObjectOfType<MapGold>() != null)
			StandIn.Frame(Commands.Dt);
		money = GameSave.inst.numMoney;
	}

	/// <summary>
	/// First throws when no object in StandIn.AllObjects has the name.
	/// </summary>
	static T Find<T>(string name) where T : Component
	{
		return StandIn.AllObjects.First(go => go.name == name).GetComponent<T>();
	}

	/// <summary>
	/// Spawned sheep are matched by their prefab name plus the "(Clone)" suffix that Instantiate
	/// adds to a clone's name.
	/// </summary>
	static LambController[] Sheep(string name)
	{
		return StandIn.AllObjects.Where(go => go.name == name + "(Clone)").Select(go => go.GetComponent<LambController>()).ToArray();
	}

	static string Pose()
	{
		return Find<Text>("Pose").text;
	}

	[Fact]
	public void Feed_BoughtFoodGoesOnFreePlate_HungryPetEats_LevelUpPaysGems()
	{
		int gems = GameSave.inst.numPrem;
		Run("tap UIEatPanel.Show", "tap UIEatPanel.Plate1Eat", "tap UIEatPanel.Plate2Eat", "tap UIEatPanel.ShowShowcase");
		// The two starting plates bring eating to about 44-45 points and experience to 60 before
		// anything is bought.
		Assert.InRange(TimeManager.inst.curPointEat, 44f, 45f);
		Assert.Equal(60, NornemexLevelManager.inst.curNornemexExp);

		// Item #4 costs 60 coins; eating it raises experience to 120, which is level 2 and pays 5
		// gems, shown on the reward panel.
		Run("tap UIEatItem#4.BuyEat", "tap UIEatPanel.Plate1Eat");

		Assert.Equal(money - 60, GameSave.inst.numMoney);
		Assert.InRange(TimeManager.inst.curPointEat, 89f, 90f);
		Assert.Equal(120, NornemexLevelManager.inst.curNornemexExp);
		Assert.Equal(2, NornemexLevelManager.inst.curLevel);
		Assert.Equal(gems + 5, GameSave.inst.numPrem);
		Assert.True(UIMap.current.levelRewardPanel.visible);
		Assert.Equal("5", UIMap.current.levelRewardPanel.crysatallCount.text);
		// The slider shows eat points over 100: 89-90 points read as 0.89-0.9.
		Assert.InRange(Find<Slider>("Eat").value, 0.89f, 0.9f);

		// Full: the pet refuses the next plate, which keeps its food.
		Run("tap UIEatPanel.Plate3Eat");
		Assert.Equal("Orange", UIEatPanel.inst.eatName3);
		Assert.Equal(120, NornemexLevelManager.inst.curNornemexExp);
	}

	[Fact]
	public void Feed_FoodBoughtWhileThePlateIsEaten_StaysOnIt_TheEatenFoodCounts()
	{
		Run("tap UIEatPanel.Show");
		// Called directly, so no frame runs between eating plate 1 and buying: the bought food
		// must still land on that plate.
		UIEatPanel.inst.Plate1Eat();
		UIEatPanel.inst.ShowShowcase();
		Run("tap UIEatItem#4.BuyEat");

		Assert.Equal("Cake", UIEatPanel.inst.eatName1);
		Assert.True(UIEatPanel.inst.plate1.icon.gameObject.activeSelf);
		Assert.InRange(TimeManager.inst.curPointEat, 14f, 15f);
	}

	[Fact]
	public void Feed_AllPlatesFull_MoneyGivenBack()
	{
		// UIEatItem without a number takes the first item; with every plate full the purchase is
		// refunded and the showcase closes.
		Run("tap UIEatPanel.Show", "tap UIEatPanel.ShowShowcase", "tap UIEatItem.BuyEat");

		Assert.Equal(money, GameSave.inst.numMoney);
		Assert.False(UIEatPanel.inst.showcase.activeSelf);
	}

	[Fact]
	public void Sleep_CostsCoins_LambsAndWolvesAtNight_WakeUp()
	{
		Run("tap UISleepPanel.Show", "tap UISleepPanel.ClickSwitch", "wait 2");
		Assert.Equal(money - 80, GameSave.inst.numMoney);
		Assert.True(UIMap.current.sleepPanel.night.activeSelf);
		// Lambs and wolves spawn over time, so frames run until two lambs and one wolf exist.
		while (Sheep("Lamb").Length < 2 || Sheep("Wolf").Length < 1)
			StandIn.Frame(Commands.Dt);

		// Each tap gets its own frame; after the three taps the asserts expect 9-10 sleep points
		// and good_dream at 2.
		foreach (var tap in new Action[] { Sheep("Lamb")[0].LambClick, Sheep("Lamb")[1].LambClick, Sheep("Wolf")[0].WolfClick })
		{
			tap();
			StandIn.Frame(Commands.Dt);
		}
		Assert.InRange(TimeManager.inst.curPointSleep, 9f, 10f);
		Assert.Equal(2f, GameStatistic.inst.GetStatValue("good_dream"));

		Run("tap UISleepPanel.ClickSwitch", "wait 1");
		Assert.True(UIMap.current.sleepPanel.sun.activeSelf);
		Assert.Empty(Sheep("Lamb").Concat(Sheep("Wolf")));
		Assert.Equal(money - 80, GameSave.inst.numMoney);
	}

	[Fact]
	public void Sleep_GameStartedBeforeThePlannedWakeUp_PetSleeps()
	{
		// Slept an hour ago after waking ten hours ago, so a SleepManager made now must find the
		// pet asleep within one frame.
		GameSave.inst.SetDataStr("LastSleep", DateTime.Now.AddHours(-1).ToString());
		GameSave.inst.SetDataStr("LastWakeUp", DateTime.Now.AddHours(-10).ToString());

		var sleep = new GameObject("SleepManager").AddComponent<SleepManager>();
		StandIn.Frame(Commands.Dt);

		Assert.True(sleep.isSleep);
		Assert.True(UIMap.current.sleepPanel.visible);
	}

	[Fact]
	public void Train_FastTapsWinTheRun_ExperienceTrainingAndRecord()
	{
		// 70 taps on NornemexAddSpeed win the run: it costs 60, brings experience to 300 and
		// training to 99-100 points, and stores a record of 10-19 seconds as text.
		Run("tap UITrainingPanel.Show", "tap Tranung.StartTraning", "taps 70 Tranung.NornemexAddSpeed");

		var training = Tranung.inst;
		Assert.Equal(money - 60, GameSave.inst.numMoney);
		Assert.True(training.WinTraningPanel.activeSelf);
		Assert.False(training.GameOwer.activeSelf);
		Assert.True(training.NewLabel.activeSelf);
		Assert.Equal(300, NornemexLevelManager.inst.curNornemexExp);
		Assert.InRange(TimeManager.inst.curPointTraining, 99f, 100f);
		var record = GameSave.inst.GetDataStr("TraningRecord");
		Assert.InRange(float.Parse(record), 10f, 19f);

		// Trained enough: the next start is refused and costs nothing.
		Run("tap Tranung.HideWinTraningPanel", "tap Tranung.StartTraning");
		Assert.Equal(money - 60, GameSave.inst.numMoney);
		Assert.False(Tranung.inst.TraningWindow.activeSelf);
	}

	[Fact]
	public void Train_SlowerRun_ShowsTheKeptRecord()
	{
		// A stored 5-second record beats this run, so it stays and is shown as "5 sec" without the
		// new-record label.
		GameSave.inst.SetDataStr("TraningRecord", "5");

		Run("tap UITrainingPanel.Show", "tap Tranung.StartTraning", "taps 70 Tranung.NornemexAddSpeed");

		Assert.Equal("5", GameSave.inst.GetDataStr("TraningRecord"));
		Assert.Equal("5 sec", Tranung.inst.recordText.text);
		Assert.False(Tranung.inst.NewLabel.activeSelf);
	}

	[Fact]
	public void Needs_FallWithTime_AlsoBetweenRuns_OnTheirSliders()
	{
		// All three needs were saved at 80 five minutes ago; from 0.8 the ranges below allow drops
		// of 0.50-0.52 for eating, 0.25-0.26 for sleep and 0.16-0.18 for training.
		var before = DateTime.Now.AddMinutes(-5).ToString();
		foreach (var need in new[] { "Eat", "Sleep", "Training" })
		{
			GameSave.inst.SetDataStr(need + "Point", "80");
			GameSave.inst.SetDataStr("Last" + need, before);
		}

		Restart();

		Assert.InRange(Find<Slider>("Eat").value, 0.28f, 0.30f);
		Assert.InRange(Find<Slider>("Sleep").value, 0.54f, 0.55f);
		Assert.InRange(Find<Slider>("Training").value, 0.62f, 0.64f);
	}

	// A microphone of loud samples (8000 a second; half a second unless told), then half a second of silence.
	void UseMicrophone(int loud = 4000)
	{
		mic = Path.Combine(data, "mic.wav");
		// Loud samples flip between +12000 and -12000 every 8 samples, a 16-sample cycle or 500 Hz
		// at 8000 a second; 12000/32768 is about 0.37, above the 0.3 the tests expect to hear.
		var samples = Enumerable.Range(0, loud + 4000).Select(i => (short)(i < loud && i / 8 % 2 == 0 ? 12000 : i < loud ? -12000 : 0)).ToArray();
		using (var w = new BinaryWriter(File.Create(mic)))
		{
			// A 16-bit mono PCM WAV header: chunk size 36 plus the data bytes, byte rate 16000
			// (8000 samples of 2 bytes), block align 2.
			w.Write("RIFF".ToCharArray());
			w.Write(36 + samples.Length * 2);
			w.Write("WAVEfmt ".ToCharArray());
			w.Write(16);
			w.Write((short)1);
			w.Write((short)1);
			w.Write(8000);
			w.Write(16000);
			w.Write((short)2);
			w.Write((short)16);
			w.Write("data".ToCharArray());
			w.Write(samples.Length * 2);
			foreach (var s in samples)
				w.Write(s);
		}
		StandIn.MicrophoneFile = mic;
	}

	// The loudest sample the voice manager's speaker gives out now.
	static float Heard()
	{
		var output = new float[1024];
		VoiceManager.inst.GetComponent<AudioSource>().GetOutputData(output, 0);
		// The largest absolute value among 1024 output samples of channel 0; silence gives 0.
		return output.Max(Math.Abs);
	}

	[Fact]
	public void Voice_RecordedPhraseSavedAndPlayed_RepeatModeListensAndPlaysBack()
	{
		UseMicrophone();

		Run("tap UIRecordPanel.Show", "tap UIRecordPanel.RecordClipForAnim Hello", "wait 2");

		Assert.Equal("Готово!", UIMap.current.messagePanel.message.text);
		Assert.True(File.Exists(Path.Combine(data, "Hello.wav")));
		VoiceManager.inst.PlayClip("Hello");
		StandIn.Frame(Commands.Dt);
		Assert.True(Heard() > 0.3f);

		Run("tap UIMainPanel.OnClickRepeat");
		Assert.Equal("Listening", Pose());
		// Repeat mode listens first, then after 1.25 s the pet talks and the phrase is heard.
		Run("wait 1.25");
		Assert.Equal("Talk", Pose());
		Assert.True(Heard() > 0.3f);
	}

	[Fact]
	public void Voice_RecordingLastsWhileTheUserSpeaks()
	{
		// 32000 loud samples are four seconds of sound: after 2 seconds nothing is saved, after 4
		// more the file exists.
		UseMicrophone(32000);
		string saved = Path.Combine(data, "Hello.wav");

		Run("tap UIRecordPanel.Show", "tap UIRecordPanel.RecordClipForAnim Hello", "wait 2");
		Assert.False(File.Exists(saved));

		Run("wait 4");
		Assert.True(File.Exists(saved));
	}

	// With no microphone the record waits (the frame goes on) and starts once one is plugged in.
	[Fact]
	public void Voice_RecordWithNoMicrophone_StartsWhenOneIsPluggedIn()
	{
		// Run on a worker task with a 30-second limit, so a tap that blocks while waiting for a
		// microphone fails the test instead of hanging it.
		var tap = Task.Run(() => Run("tap UIMainPanel.OnClickRec Hello"));
		Assert.True(tap.Wait(TimeSpan.FromSeconds(30)), "the frame never ends");

		UseMicrophone();
		Run("wait 3");
		Assert.True(File.Exists(Path.Combine(data, "Hello.wav")));
	}

	[Fact]
	public void Voice_AfterRestart_RecordedPhraseLoadedBackAndPlayed()
	{
		UseMicrophone();
		Run("tap UIRecordPanel.Show", "tap UIRecordPanel.RecordClipForAnim Hello", "wait 2");

		Restart();

		Assert.True(VoiceManager.inst.repeatedClips.ContainsKey("Hello"));
		VoiceManager.inst.PlayClip("Hello");
		StandIn.Frame(Commands.Dt);
		Assert.True(Heard() > 0.3f);
	}

	[Fact]
	public void BallGame_BallThrownToTarget_CaughtAndComesBack()
	{
		Run("tap UIMainPanel.OnKlckBallGame", "touch Ball");
		var game = BallGameController.inst;
		var start = game.ball.transform.position;
		bool caught = false;
		// Runs on every frame, so a return seen on any frame counts even though it has ended by
		// the last one.
		Action seen = () => caught |= game.ballReturn;
		StandIn.OnFrame.Add(seen);

		Run("touch Ball", "wait 1");

		StandIn.OnFrame.Remove(seen);
		Assert.True(caught);
		Assert.False(game.ballFly || game.ballReturn);
		Assert.Equal(start, game.ball.transform.position);
	}

	[Fact]
	public void BallGame_StoppedBeforeAnyThrow_PetMovesAgain()
	{
		Run("tap UIMainPanel.OnKlckBallGame", "tap UIMainPanel.OnKlckBallGame");

		// Starting and stopping the game before any throw must leave the pet's animator at speed
		// 1.
		Assert.Equal(1f, AnimationController.inst.GetComponent<Animator>().speed);
	}
}
