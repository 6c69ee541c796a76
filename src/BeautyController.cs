/*
 * Tracks the player's beauty points and turns them into a level using the point thresholds in
 * GameData. beautyPoints reads and writes PlayerData and saves the game on every real change.
 * beautyLevel is recomputed from the points on each read, and the prev, next, lacks and max-level
 * properties all build on it and on the threshold list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeautyController : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to run Awake becomes inst; later instances leave it unchanged.
    /// </summary>
    public static BeautyController inst { get; private set; }
    
    void Awake()
    {
        if (inst != null)
        {
            return;
        }
        inst = this;
    }

    public List<int> levelsPoint
    {
        get { return GameData.inst.beautyLevelsPoint; }
    }

    public int beautyPoints
    {
        get { return Exp.PlayerData.GetInt("beauty_points"); }

        set
        {
            // Writing an unchanged value skips both the store and the save.
            if (beautyPoints != value)
            {
                Exp.PlayerData.Set("beauty_points", value);
                GameSave.inst.Save();
            }
        }
    }

    public bool isMaxLevel
    {
        get { return beautyLevel >= maxLevel; }
    }

    public int maxLevel
    {
        get { return levelsPoint.Count; }
    }

    public int pointsPrevLevel
    {
        get
        {
            // The clamp keeps the index inside the list, so level 1 reads threshold 0 and a level
            // past the end reads the last entry.
            int idx = Mathf.Clamp(beautyLevel-1, 0, maxLevel - 1);
            return levelsPoint[idx];
        }
    }
    
    public int pointsNextLevel
    {
        get
        {
            int idx = Mathf.Clamp(beautyLevel, 0, maxLevel - 1);
            return levelsPoint[idx];
        }
    }

    public int beautyLevel
    {
        get { return GetBeautyLevel(beautyPoints); }
    }

    public int lacksPointsNextLevel
    {
        get
        {
            // At max level the next threshold is clamped to the last entry, so without this guard
            // the result could be zero or negative.
            if (isMaxLevel) return 0;
            return pointsNextLevel - beautyPoints;
        }
    }

    /// <summary>
    /// Starts at level 1 and climbs while points reach the threshold of the next index, so entry 0
    /// is never compared. With thresholds [0,100,300], 150 points stops at index 2 and gives level
    /// 2, 50 gives level 1, and 400 runs off the end and returns 3, the max level.
    /// </summary>
    public int GetBeautyLevel(int points)
    {
        int curLevel = 1;
        for (; curLevel < maxLevel; curLevel++)
        {
            if (points < levelsPoint[curLevel])
                break;
        }
        return curLevel;
    }

}
