using System.IO;
using Fx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// A HUD counter run by EffectProc over engine frames.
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
			// The statistics object is made only when none exists and is reset either way, so stat
			// values set earlier don't count.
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
	}
}
