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

			st.SendVar("Score", 300);
			st.SendVar("Score", 200);
			st.SendVar("NoSuchId", 50);

			Assert.Equal(500, st.GetStatValue("t_score"));
			Assert.Equal(300, st.GetStatValue("best_score"));
		}

		[Fact]
		public void AJewelColourLandsOnItsColourGoal()
		{
			var st = new Statistic();
			for (int type = 0; type < 7; type++)
				st.AddStat(((StatID)(1 + type)).ToString(), new Stat("t_matchElem" + type, Stat.Summ));

			// GameStatistic.SendMatchElem sends (StatID)(1 + jewel type).
			st.SendVar(((StatID)(1 + 2)).ToString(), 3);

			Assert.Equal(3, st.GetStatValue("t_matchElem2"));
			Assert.Equal(0, st.GetStatValue("t_matchElem1"));
		}

		[Fact]
		public void GoalListenersHearChangesOnlyAndResetAtLevelStart()
		{
			var st = new Statistic();
			st.AddStat("Steps", new Stat("t_steps_goal", Stat.Replace));
			var heard = new List<float>();
			st.RegisterCallback("t_steps_goal", heard.Add);

			st.SendVar("Steps", 4);
			st.SendVar("Steps", 4);
			st.Reset();

			Assert.Equal(new float[] { 4, 0 }, heard);
			Assert.Equal(0, st.GetStatValue("t_steps_goal"));
		}

		[Fact]
		public void APersistentStatSurvivesResetAndIsLoadedBack()
		{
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
