/*
 * Experience is loaded from GameSave on every scene load and saved whenever it changes.
 * AddExperience recomputes the level; on a level change it grants crystals through GameSave and
 * shows UIMap's reward panel, then fires OnChangeExp. CalculateCurrentLevel must run before
 * curLevel, minCurExp or maxCurExp are read, and NornemexLevelExp must be non-empty and ascending.
 */
using System;
using System.Collections.Generic;
using PlayerSetting;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Tracks pet experience and derives the level, the level bounds and the crystal reward from the
/// NornemexLevelExp thresholds.
/// </summary>
public class NornemexLevelManager : MonoBehaviour
{
    public static NornemexLevelManager inst;
    
    //save params
    
    private int _curLevel;
    public int curLevel
    {
        get { return _curLevel; }
        private set { _curLevel = value; }
    }
    /// <summary>
    /// Starts at 0, so the first calculation in a session counts as a level change whenever the
    /// level is above 0.
    /// </summary>
    private int lastLevel;
    public int crystalReward { get; private set; }
    
    private int _curNornemexExp;
    public int curNornemexExp
    {
        get { return _curNornemexExp; }
        private set
        {
            // Only a differing value is written; it is clamped into the range from 0 to the last
            // threshold's Exp and persisted under NornemexExp.
            if (_curNornemexExp != value)
            {
                var maxExp = NornemexLevelExp[NornemexLevelExp.Count - 1].Exp;
                _curNornemexExp = Mathf.Clamp(value,0,maxExp);
                GameSave.inst.SetDataStr("NornemexExp",value.ToString());
            }
        }
    }

    public int maxCurExp { get; private set; }
    public int minCurExp { get; private set; }

    [System.Serializable]
    public class LevelItem
    {
        public int Exp;
        public int crystall;

    }


    //other params

    public List<LevelItem> NornemexLevelExp = new List<LevelItem>();
    
    /// <summary>
    /// Starts as an empty lambda so it can be invoked without a null check.
    /// </summary>
    public event Action OnChangeExp = () => { };

    void Awake()
    {
        if (inst == null)
        {
            inst = this;
        }
        else
        {
            return;
        }
        // Only the first instance subscribes to sceneLoaded.
        SceneManager.sceneLoaded += SceneLoader;
    }

    void SceneLoader(Scene scene, LoadSceneMode mode)
    {
        // A missing key parses as 0, and the level is recomputed without a reward, so loading a
        // scene never pays crystals.
        curNornemexExp = int.Parse(GameSave.inst.GetDataStr("NornemexExp", "0"));
        CalculateCurrentLevel(false);
    }

    /// <summary>
    /// Add experience for player
    /// </summary>
    /// <param name="Exp"></param>
    public void AddExperience(int Exp)
    {
        curNornemexExp += Exp;
        CalculateCurrentLevel(true);
        OnChangeExp();
    }

    /// <summary>
    /// Calculate current level, min and max exp for current level
    /// </summary>
    private void CalculateCurrentLevel(bool reward)
    {
        var level = 0;
        var levelCount = NornemexLevelExp.Count;

        // Reaching the final threshold exactly counts as level Count with no further reward;
        // because the setter clamps, this is the cap.
        if (curNornemexExp == NornemexLevelExp[levelCount - 1].Exp)
        {
            curLevel = levelCount;
            crystalReward = 0;
        }
        else
        {
            for (level = 0; level < levelCount; level++)
            {
                // The level is the index of the first threshold above the current experience. With
                // thresholds 100, 250 and 500, an experience of 120 gives level 1 and that entry's
                // crystall as the reward.
                if (curNornemexExp < NornemexLevelExp[level].Exp)
                {
                    curLevel = level;
                    crystalReward = NornemexLevelExp[level].crystall;
                    break;
                }
            }
        }

        if (lastLevel != curLevel)
        {
            lastLevel = curLevel;
            if (reward)
            {
                // crystalReward is the crystall of the threshold now being worked toward, and it
                // is paid only when the level differs from lastLevel.
                UIMap.current.levelRewardPanel.Init(crystalReward.ToString());
                GameSave.inst.numPrem += crystalReward;
            }
            GameStatistic.SendVar(StatID.CharacterLevel,curLevel);
        }

        CalculateMaxMinExp(curLevel);
    }

    /// <summary>
    /// Calculate max and min needed exp for current level
    /// </summary>
    /// <param name="level"></param>
    private void CalculateMaxMinExp(int level)
    {
        // With thresholds 100, 250 and 500, level 1 gives a min of 100 and a max of 250, and the
        // capped level 3 gives a min of 250 and a max of 500.
        if (level < NornemexLevelExp.Count)
        {
            maxCurExp = NornemexLevelExp[level].Exp;
            minCurExp = NornemexLevelExp[level-1].Exp;
        }
        else
        {
            maxCurExp = NornemexLevelExp[level - 1].Exp;
            minCurExp = NornemexLevelExp[level - 2].Exp;
        }
    }

    [ContextMenu("TestExp")]
    void TestExp()
    {
        // Run from the component's context menu; it saves an experience of 0 and recalculates with
        // rewards on, so a level change here pays crystals.
        curNornemexExp = 0;
        CalculateCurrentLevel(true);
        Debug.Log("curExp = " + curNornemexExp + " Level =" + curLevel + " minExp = " + minCurExp + " maxExp = " + maxCurExp);
        OnChangeExp();
    }
}
