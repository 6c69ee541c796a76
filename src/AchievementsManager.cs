/*
 * Holds the inspector-configured achievements as a singleton and rebuilds each achievement's
 * levels from external level data by matching names. Reset, load and save are passed on to every
 * achievement. Progress is read live from PlayerData under statName, and only the current level
 * index is stored, under the name plus "_level".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Exp;
public class AchievementsManager : MonoBehaviour
{
	public static AchievementsManager inst
	{
		get;
		private set;
	}
	
	[SerializeField]
	List<Achievement> _items = new List<Achievement>();



    void Awake()
	{
		// The first instance to wake becomes inst; later ones keep running but cannot be reached
		// through inst.
		if (inst != null)
			return;
		
		inst = this;
	}

    public void ApplyItems(List<AchievementLevelData> listData)
    {
        // очищаем список достижений
        foreach (Achievement item in _items)
        {
            item.listAchiv.Clear();
        }

        // собираем уровни
        foreach (AchievementLevelData data in listData)
        {
            // перебираем достижения в поисках совпадений с именем
            foreach (Achievement item in _items)
            {
                // Only the first achievement with a matching name gets the level; data that
                // matches no name is dropped, and levels keep the order of listData.
                if(data.name == item.name)
                {
                    item.listAchiv.Add(new AchievementLevel() { crystal = data.crystal, need = data.need });
                    break;
                }
            }
        }
    }
	
	public List<Achievement> GetItems()
	{
		return _items;
	}
	
	public void Reset()
	{
		foreach(var item in _items)
		{
			item.Reset();
		}
	}
	
	public void Load()
	{
		foreach(var item in _items)
		{
			item.Load();
		}
	}
	
	public void Save()
	{
		foreach(var item in _items)
		{
			item.Save();
		}
	}
	
	[Serializable]
	public class AchievementLevel
	{
		public int crystal;
		public int need;
	}
	
	[Serializable]
	public class Achievement
	{
		public string name = string.Empty;
		public string description = string.Empty;
		public string statName;
		
		[HideInInspector]
		public int curLevel = 0;
		
		public Sprite Icon;
		public List<AchievementLevel> listAchiv = new List<AchievementLevel>();
		
		public int curValue
		{
			get
			{
				return PlayerData.GetInt(statName);
			}
		}
		
		public bool isCompleteCur
		{
			get
			{
				if (curLevel < listAchiv.Count)
				{
					return curValue >= listAchiv[curLevel].need;
				}
				return false;
			}
		}
		
		public bool isComplete
		{
			get
			{
				return curLevel >= listAchiv.Count;
			}
		}
		
		public AchievementLevel curLevelData
		{
			// Past the last level it returns the last one; with an empty listAchiv the index is -1
			// and the list throws.
			get
			{
				if (curLevel < listAchiv.Count)
					return listAchiv[curLevel];
				return listAchiv[listAchiv.Count - 1];
			}
		}

		public void Save()
		{
			PlayerData.Set(name + "_level", curLevel);
        }
		public void Reset()
		{
			curLevel = 0;
		}
		public void Load()
		{
			curLevel = PlayerData.GetInt(name + "_level");
		}
	}
}
