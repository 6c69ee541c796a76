/*
 * Tracks one statistic against a target. Init subscribes OnChangeStat to GameStatistic under
 * statName. Each update clamps val into 0..needVal and raises OnChange. The first time the raw
 * value passes the type's comparison, it sets isComplete, unsubscribes and raises OnComplete.
 * Reset unsubscribes, can zero val, clears completion and subscribes again.
 */
using UnityEngine;
using System;

public class Requirement
{
	public enum Type
	{
		LargerEqually,
		LessEqually,
		Equally,
		Larger,
		Less,
	}

	public float val
	{
		get;
		private set;
	}
	public float needVal;
	public Type type;
	public string statName = string.Empty;

	public event Action<Requirement> OnComplete;
	public event Action<Requirement> OnChange;
	public bool isComplete
	{
		get;
		private set;
	}
	public float leftVal{ get {return needVal - val;} }
	public float percent{ get {return val / needVal;} }

	public void Reset(float needValue, bool resetCur = true)
	{
		Release();
		if (resetCur)
		{
			val = 0;
		}
		isComplete = false;
		needVal = needValue;
		Init();
	}

	public void Init()
	{
		GameStatistic.inst.RegisterCallback(statName, OnChangeStat);
	}

	public void Release()
	{
		GameStatistic.inst.UnregisterCallback(statName, OnChangeStat);
	}

    void OnChangeStat(float curVal)
    {
        val = Mathf.Clamp(curVal, 0, needVal);
        if (OnChange != null)
        {
            OnChange(this);
        }

        // Compares the raw curVal, not the clamped val: with the default LargerEqually and needVal
        // 10, a stat of 12 completes while val shows 10.
        if (!isComplete && CheckComplete(curVal))
        {
            isComplete = true;
            Release();
            if (OnComplete != null)
            {
                OnComplete(this);
            }
        }
    }

    bool CheckComplete(float curVal)
    {
        switch (type)
        {
            case Type.LargerEqually:
                return curVal >= needVal;
            case Type.LessEqually:
                return curVal <= needVal;
            case Type.Equally:
                return curVal == needVal;
            case Type.Larger:
                return curVal > needVal;
            case Type.Less:
                return curVal < needVal;
        }
        return false;
    }
}
