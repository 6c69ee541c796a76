/*
 * Tests Statistic, which routes each value sent under an id to every stat registered for it. Each
 * stat folds the value in by its own rule and notifies listeners on change. Reset zeroes a stat
 * unless it was built to persist through PlayerData, from which Load restores it.
 */
using System.Collections.Generic;
using Exp;
using Exp.Info;
using Xunit;

namespace Game.Tests
{
	// The statistic routing that level goals listen to (Exp.Info), keyed by StatID names as
	// GameStatistic registers them.
	public class StatisticTests
	{
		[Fact]
		public void AValueReachesEveryStatOfItsIdThroughItsOwnRule()
		{
			var st = new Statistic();
			st.AddStat(StatID.Score.ToString(), new Stat("t_score", Stat.Summ));
			st.AddStat(StatID.Score.ToString(), new Stat("best_score", Stat.Max));

			// Summ adds, so 300 + 200 = 500, while Max keeps 300; the unknown id changes neither.
			st.SendVar("Score", 300);
			st.SendVar("Score", 200);
			st.SendVar("NoSuchId", 50);

			Assert.Equal(500, st.GetStatValue("t_score"));
			Assert.Equal(300, st.GetStatValue("best_score"));
		}

		[Fact]
		public void GoalListenersHearChangesOnlyAndResetAtLevelStart()
		{
			var st = new Statistic();
			st.AddStat("Steps", new Stat("t_steps_goal", Stat.Replace));
			var heard = new List<float>();
			st.RegisterCallback("t_steps_goal", heard.Add);

			st.SendVar("Steps", 4);
			// Repeating 4 is no change, so the listener hears 4 only once, and Reset then reports
			// 0.
			st.SendVar("Steps", 4);
			st.Reset();

			Assert.Equal(new float[] { 4, 0 }, heard);
			Assert.Equal(0, st.GetStatValue("t_steps_goal"));
		}

		[Fact]
		public void APersistentStatSurvivesResetAndIsLoadedBack()
		{
			// A unique name keeps values stored by earlier runs out of this test.
			string name = "play_day_" + System.Guid.NewGuid().ToString("N");
			var st = new Statistic();
			st.AddStat("PlayDay", new Stat(name, Stat.Summ, false));

			st.SendVar("PlayDay", 2);
			st.Reset();
			Assert.Equal(2, st.GetStatValue(name));
			Assert.Equal(2, PlayerData.Get(name));

			var next = new Statistic();
			next.AddStat("PlayDay", new Stat(name, Stat.Summ, false));
			next.Load();
			Assert.Equal(2, next.GetStatValue(name));
		}
	}
}
