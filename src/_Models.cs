/*
 * Serializable data records for level difficulty, coin rewards, achievements and quests; QuestData
 * also keeps a per-quest seen flag in PlayerPrefs.
 */
using System;

[Serializable]
public class LevelComplexityData
{
    public int move1 = 0;
    public int move5 = 0;
    public int move10 = 0;
    public int move10p = 0;
}

[Serializable]
public class LevelCoinsData
{
    public int coins;
    public int complexity;
}

[Serializable]
public class AchievementLevelData
{
    public string name = string.Empty;
    public int crystal = 0;
    public int need = 0;
}

[Serializable]
public class QuestData
{
    public string name = string.Empty;
    public string prewQuestName = string.Empty;
    public int needLevel = -1;
    public string openTutorialStepId = string.Empty;

    public string[] openGirlEvent;
    
    public int crystal = 0;
    public string closeDataParametr = string.Empty;

    public Reward[] rewards;

    //! --- NEW QUESTS ---
    public bool isNew
    {
        // Keyed by NewTask plus name, reading 0 until Old writes 1, so quests with the same name
        // share the flag.
        get
        {
            return UnityEngine.PlayerPrefs.GetInt("NewTask" + name, 0) == 0;
        }
    }

    public void Old()
    {
        UnityEngine.PlayerPrefs.SetInt("NewTask" + name, 1);
    }
}
