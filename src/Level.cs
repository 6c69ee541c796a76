/*
 * Runs one match-3 level. StartLevel builds a main step or time requirement plus goal requirements
 * from the selected LevelManager data, and each one listens to GameStatistic. When every goal
 * completes, or the main requirement completes, EndGame sends "EndGame" to the Match3Logic on
 * gameField. The active instance is exposed as current between OnEnable and OnDisable.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour
{
	public List<Requirement> requirements = new List<Requirement>();
	public GameField gameField;
    [SerializeField]
    UIRequirement stepsReqUI;
	public Requirement mainReq;
    public bool isBattle = false;
    public int index = -1;

	public static Level current
	{
		get;
		private set;
	}

	public bool isCompleteAllReq
	{
		get
		{
			for (int i = 0; i < requirements.Count; i++)
			{
				if (!requirements[i].isComplete)
				{
					return false;
				}
			}
			return true;
		}
	}

	public int leftSteps {get{ return (int)mainReq.leftVal;}}
	public bool isOutSteps {get{ return mainReq.isComplete;}}
	public float percentComplete
	{
		get
		{
			float cur = 0;
			float max = 0;
			foreach(var r in requirements)
			{
				cur += r.val;
				max += r.needVal;
			}
			// With no requirements max is 0 and the result is NaN; goals at 30/50 and 10/50 give
			// 40/100 = 0.4.
			return cur / max;
		}
	}

	public float totalGoals
	{
		get
		{
			float v = 0;
			foreach(var r in requirements)
			{
				v += r.leftVal;
			}
			return v;
		}
	}

	public bool isTimeMainReq
	{
		get
		{
			return mainReq.statName == "t_time";
		}
	}			

	#region MonoBehaviour
	void OnDisable()
	{
		current = null;
	}
	void OnEnable()
	{
		current = this;
	}

	public void StartLevel()
	{
		GameSave.inst.RobLife();
		GameStatistic.inst.Reset();
		gameField.gameObject.SetActive(true);
		mainReq = new Requirement();
		// needVal stays 0 if the level data has no t_steps or t_time entry; mainReq is then never
		// given Init, so it gets no stat updates.
		mainReq.needVal = 0;
		mainReq.OnComplete += OnCompleteMainReq;
		stepsReqUI.requirement = mainReq;
		
		index = LevelManager.inst.selectLevel;
		var levelData = LevelManager.inst.selectLevelData;

		foreach (var dataReq in levelData.requirements)
		{
			if (dataReq.stat == "t_steps" || dataReq.stat == "t_time")
			{
				mainReq.statName = dataReq.stat;
				mainReq.needVal = dataReq.count;
				mainReq.Init();
				continue;
			}

			var req = new Requirement();
			req.needVal = dataReq.count;
			req.statName = dataReq.stat;
			req.OnComplete += OnCompleteReq;

			// A stars goal becomes a score goal: with starsScore "1000;3000;5000", 2 stars means
			// reaching t_score 3000.
			if (req.statName == "t_stars")
			{
				req.statName = "t_score";
				req.needVal = LevelManager.inst.selectLevelData.GetScoreByStars((int)req.needVal);
			}
			req.Init();
			requirements.Add(req);
		}
		isBattle = levelData.isBattle;
		GameSave.inst.root.levelStat.Try(index);

        if (AnimationController.inst != null)
            AnimationController.inst.PlayHelloInGame();
    }
	void Update()
	{
		// Level time builds up only while at least one goal is open; with no goals
		// isCompleteAllReq is true and no time is sent.
		if (!isCompleteAllReq)
		{
			GameStatistic.SendVar(StatID.LevelTime, Time.deltaTime);
		}
	}
	void OnDestroy()
	{
		if (mainReq != null) mainReq.Release();
		for (int i = 0; i < requirements.Count; i++)
		{
			requirements[i].Release();
		}
	}
	#endregion

	void OnCompleteReq(Requirement req)
	{
		for (int i = 0; i < requirements.Count; i++)
		{
			if (!requirements[i].isComplete)
			{
				return;
			}
		}
		OnCompleteAllReq();
	}

	void OnCompleteAllReq()
	{
		EndGame();
	}

	void OnCompleteMainReq(Requirement req)
	{
		EndGame();
	}

    void SendGameMessage(string msg)
    {
        GetLogic().SendMessage(msg, SendMessageOptions.DontRequireReceiver);
    }

    public void Reset()
	{
		GameStatistic.inst.Reset();
		foreach (var req in requirements)
		{
			req.Reset(req.needVal);
		}
		if (mainReq != null)
		{
			mainReq.Reset(mainReq.needVal);
		}
		GameUI.current.RequirementBar.Reset();
        SendGameMessage("Reset");
    }

	void EndGame()
	{
        SendGameMessage("EndGame");
    }

	public bool TryAddSteps(int price)
	{
        if (GameSave.inst.TrySpendPrem(price))
        {
			AddSteps(Params.inst.stepsAddOfBuy);
			Pause(false);
            SendGameMessage("ResumeGame");
            Analitics.SendEvent("ResourceEventSink", new Dictionary<string, object>()
            {
                { "steps", Params.inst.stepsAddOfBuy },
                { "gem", price }
            });
            return true;
        }
        return false;
    }

	public void AddSteps(int count)
	{
        // Keeps the current val and raises the target: 10 of 20 steps used plus 5 bought leaves
        // 15. Reset also clears isComplete and calls Init again, so a finished step requirement
        // can complete once more.
        mainReq.Reset(mainReq.needVal + count, false);
		stepsReqUI.Refresh();
	}

	public void Pause(bool pause)
	{
        // A timeScale of 0 also makes Time.deltaTime 0, so LevelTime stops growing while paused.
        Time.timeScale = pause ? 0 : 1;
		GetLogic().SendMessage("Pause", pause, SendMessageOptions.DontRequireReceiver);
	}

	public Match3.Match3Logic GetLogic()
    {
		return gameField.GetComponent<Match3.Match3Logic>();
	}
}
