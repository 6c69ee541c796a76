using System.Collections.Generic;
using System.IO;
using Fx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Effects run by EffectProc over engine frames: HUD counters, sliders and the queue order.
	public class FxTests
	{
		public FxTests()
		{
			StandIn.Reset();
			StandIn.DataFolder = Directory.CreateTempSubdirectory("fx").FullName;
		}

		[Fact]
		public void HudCounterCountsUpToTheStatOverFrames()
		{
			if (GameStatistic.inst == null)
				new GameObject("GameStatistic").AddComponent<GameStatistic>();
			GameStatistic.inst.Reset();
			var go = new GameObject("MyTaskText");
			go.SetActive(false);
			var label = go.AddComponent<Text>();
			go.AddComponent<UITextCounter>().statName = "MyTask";
			go.SetActive(true);
			StandIn.Frame(0.05f);
			Assert.Equal("0", label.text);

			GameStatistic.inst.SendVar("MyTask", 7);
			StandIn.Frame(0.05f);
			Assert.NotEqual("7", label.text);
			StandIn.Run(0.3f);
			Assert.Equal("7", label.text);
			Assert.False(go.GetComponent<EffectProc>().haveFx);
		}

		[Fact]
		public void SliderMovesFromItsValueWhenTheEffectStarts()
		{
			var go = new GameObject("ScoreBar");
			var slider = go.AddComponent<Slider>();
			slider.maxValue = 100;
			var proc = go.AddComponent<EffectProc>();
			proc.AddEffect(new UISliderFx(slider, 1f, 60));
			slider.value = 20;

			StandIn.Frame(0.5f);
			Assert.Equal(40f, slider.value, 3);
			StandIn.Frame(0.6f);
			Assert.Equal(60f, slider.value);
			Assert.False(proc.haveFx);
		}

		[Fact]
		public void QueueRunsInOrderAndIsNextRunsAlongside()
		{
			var go = new GameObject("Star");
			var proc = go.AddComponent<EffectProc>();
			var done = new List<string>();
			proc.AddEffect(new Effect(go, 1f) { isNext = true, onComplete = () => done.Add("A") });
			proc.AddEffect(new Effect(go, 0.4f) { onComplete = () => done.Add("B") });
			proc.AddEffect(new Effect(go, 0.4f) { onComplete = () => done.Add("C") });
			proc.AddEffect(new Effect(go, 0.1f) { onComplete = () => done.Add("D") });

			StandIn.Run(0.5f, 0.25f);
			Assert.Equal(new[] { "B" }, done);
			StandIn.Run(1f, 0.25f);
			Assert.Equal(new[] { "B", "C", "D", "A" }, done);
			Assert.False(proc.haveFx);
		}

		[Fact]
		public void DoneEffectsAppliesTheEndOnceAndEmptiesTheQueue()
		{
			var go = new GameObject("Panel");
			var rt = go.AddComponent<RectTransform>();
			var proc = go.AddComponent<EffectProc>();
			int completed = 0;
			proc.AddEffect(new UIMoveToFx(go, 1f) { to = new Vector2(5, 0) });
			proc.AddEffect(new Effect(go, 1f) { onComplete = () => completed++ });

			proc.DoneEffects();
			StandIn.Run(0.2f);
			Assert.Equal(new Vector2(5, 0), rt.anchoredPosition);
			Assert.Equal(1, completed);
			Assert.False(proc.haveFx);
		}
	}

	// A recorded voice clip written by SavWav and read back as VoiceManager reads it.
	public class SavWavTests
	{
		[Fact]
		public void SavedClipReadsBackWithItsSamples()
		{
			StandIn.Reset();
			StandIn.DataFolder = Directory.CreateTempSubdirectory("wav").FullName;
			var samples = new float[300];
			for (int i = 0; i < samples.Length; i++)
				samples[i] = Mathf.Sin(i * 0.1f) * 0.8f;
			var clip = AudioClip.Create("Hello", samples.Length, 1, 15000, false);
			clip.SetData(samples, 0);

			Assert.True(SavWav.Save("Hello", clip));
			var www = new WWW("file:///" + Path.Combine(Application.persistentDataPath, "Hello") + ".wav");
			for (int i = 0; i < 10 && !www.isDone; i++)
				StandIn.Frame(0.05f);
			var back = www.GetAudioClip();

			Assert.Equal(15000, back.frequency);
			Assert.Equal(samples.Length, back.samples);
			var read = new float[samples.Length];
			back.GetData(read, 0);
			for (int i = 0; i < samples.Length; i++)
				Assert.Equal(samples[i], read[i], 1e-4);
		}
	}
}
