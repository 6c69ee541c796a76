/*
 * Holds the levels of all chapters as an XML-serialized RootData tree and gives the game the
 * selected chapter and level. Data comes from textAsset at Awake, can be replaced by a server
 * download through LoadFromServer, and is written back as XML by Save or GetLevelsStr. The
 * selection setters clamp into the loaded data. An empty tree gets one chapter with one default
 * level, so selectLevelData has something to return.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
	public TextAsset textAsset;

	public static LevelManager inst
	{
		get;
		private set;
	}
	
	
	/// <summary>
	/// The getter always returns a fixed string, and the setter only writes PlayerPrefs without
	/// changing what the getter returns. Save, GetLevelsStr and the download request all use the
	/// getter value.
	/// </summary>
	public string version
	{
		get
		{
			return "11.01";
		}
		set
		{
			PlayerPrefs.SetString("levels_version", value);
		}
	}
	
	private int _selectChapter = 0;
	private int _selectLevel = 0;
	
	public int selectLevel
	{
		get{ return _selectLevel; }
		// Clamps into the selected chapter's levels: in a chapter of 12 levels, 15 becomes 11 and
		// -2 becomes 0. If the chapter index is out of range, the value is stored unclamped.
		set
		{
			_selectLevel = value;
			if (_selectChapter >= 0 && _selectChapter < chaptersCount)
			{
				_selectLevel = Mathf.Clamp(value, 0, data.chapters[_selectChapter].levels.Count - 1);
			}
		}
	}
	
	public int selectChapter
	{
		get{ return _selectChapter; }
		set
		{
			// Changing the chapter sets the level back to 0; setting the same chapter keeps the
			// current level.
			var val = Mathf.Clamp(value, 0, chaptersCount - 1);
			if (val != _selectChapter)
			{
				_selectChapter = val;
				_selectLevel = 0;
			}
		}
	}
	
	public int chaptersCount { get{ return data.chapters.Count;}}
	
	public LevelData selectLevelData
	{
		get
		{
			return GetLevelData(selectChapter, selectLevel);
		}
	}
	
	[Serializable]
	public class FieldData
	{
		[XmlAttribute]
		public int rows = 9;
		[XmlAttribute]
		public int cols = 9;
		[XmlElement]
		public string types = string.Empty;
		[XmlElement]
		public string flags = string.Empty;
		[XmlElement]
		public string bonuses = string.Empty;
	}
	
	[Serializable]
	public class StatData
	{
		[XmlAttribute]
		public string stat = string.Empty;
		[XmlAttribute]
		public int count = 0;
	}
	
	[Serializable]
	public class StepData
	{
		[XmlAttribute]
		public int step = -1;
		[XmlAttribute]
		public int itrStart = -1;
		[XmlAttribute]
		public int itrEnd = -1;
		[XmlAttribute]
		public int itrNew = -1;
	}

	[Serializable]
	public class SpecialData
	{
		[XmlAttribute]
		public int chance = 0;
		[XmlElement]
		public string indexes = string.Empty;

        public bool IsValid()
        {
            return indexes != string.Empty || chance > 0;
        }
    }

    [Serializable]
    public class BeeData
    {
        [XmlAttribute]
        public int max = 0;
        [XmlAttribute]
        public int min = 0;

        public bool IsValid()
        {
            return max > 0 && min > 0 && min <= max;
        }
    }

    [Serializable]
    public class JdData
    {
        [XmlAttribute]
        public int min = 0;
        [XmlAttribute]
        public int num = 0;
        public bool IsValid()
        {
            return num > 0 && min > 0;
        }
    }
	
	[Serializable]
	public class LevelData
	{
		[XmlAttribute]
		public int index = 0;
		[XmlAttribute]
		public bool isBattle = false;
		[XmlAttribute]
		public string typesChance = string.Empty;
		[XmlAttribute]
		public string starsScore = "1000;3000;5000";
		[XmlElement]
		public FieldData field = new FieldData();
		[XmlArray("requirements")]
		[XmlArrayItem("requirement")]
		public List<StatData> requirements = new List<StatData>();
		[XmlArray("steps")]
		[XmlArrayItem("step")]
		public List<StepData> steps = new List<StepData>();
		[XmlArray("rewards")]
		[XmlArrayItem("reward")]
		public List<StatData> rewards = new List<StatData>();
		[XmlElement]
		public SpecialData special = new SpecialData();
        [XmlElement]
        public BeeData bee = new BeeData();
        public JdData jd = new JdData();

		/// <summary>
		/// Scans the thresholds from the highest down: with "1000;3000;5000", a score of 3500 gives
		/// 2 and 500 gives 0. Any count other than three thresholds gives 0.
		/// </summary>
		public int GetStarsByScore(int score)
		{
			string[] stageData = starsScore.Split(';');
			if (stageData.Length == 3)
			{
				for (int i = stageData.Length - 1; i >= 0; i--)
				{
					if (int.Parse(stageData[i]) <= score)
					{
						return i + 1;
					}
				}
			}
			return 0;
		}

		public int GetScoreByStars(int stars)
		{
			// A star count outside 1..3 returns 0; int.Parse throws if a threshold is not a
			// number.
			if (stars <= 0 || stars > 3) return 0;
			string[] stageData = starsScore.Split(';');
			return int.Parse(stageData[stars - 1]);
		}

		public int GetRequirementNeed(string statName)
		{
			foreach(var r in requirements)
			{
				if (r.stat == statName)
				{
					return r.count;
				}
			}
			return 0;
		}

        public int location
        {
            get
            {
                // Indexes 0 to 20 map to 0, 21 to 39 to 1, 40 to 60 to 2, and 61 or more fall back
                // to 0.
                if (index < 21)
                {
                    return 0;
                }
                else if(index < 40)
                {
                    return 1;
                }
                else if (index < 61)
                {
                    return 2;
                }
                return 0;
            }
        }
    }
	
	[Serializable]
	public class Chapter
	{
		[XmlArray("level_data")]
		[XmlArrayItem("level")]
		public List<LevelData> levels = new List<LevelData>();
	}
	
	private string filePath = "Assets/Game/_Resources/levels.txt";
	
	[XmlRoot("xml")]
	[Serializable]
	public class RootData
	{
		[XmlAttribute]
		public string version = "1.0.0";
		[XmlArray("chapters")]
		[XmlArrayItem("chapter")]
		public List<Chapter> chapters = new List<Chapter>();
	}
	
	private RootData data;
	public LevelData GetLevelData(int chapter, int level)
	{
		if (chapter >= 0 && chapter < chaptersCount)
		{
			var chapterData = data.chapters[chapter];
			if (level >= 0 && level < GetLevelsCount(chapter))
			{
				return chapterData.levels[level];
			}
		}
		return null;
	}
	
	public int GetLevelsCount(int chapter)
	{
		if (chapter >= 0 && chapter < data.chapters.Count)
		{
			return data.chapters[chapter].levels.Count;
		}
		return 0;
	}
	
	public void AddChapter()
	{
		data.chapters.Add(new LevelManager.Chapter());
		// Selects the new chapter, then gives it one default level so it is never empty.
		selectChapter = data.chapters.Count - 1;
		AddLevel(selectChapter);
	}
	
	public void RemoveChapter(int chapter)
	{
		// Chapter 0 is never removed, and the selection is not adjusted after a removal.
		if (chapter > 0)
			data.chapters.RemoveAt(chapter);
	}
	
	public LevelData AddLevel(int chapter)
	{
		var chapterData = data.chapters[chapter];
		LevelData result = new LevelData();
		// A new level is indexed by its position and starts with a 10-step requirement plus
		// default typesChance and starsScore values.
		result.index = chapterData.levels.Count;
		result.requirements.Add(new StatData() { stat = "t_steps", count = 10 });
		result.typesChance = "1:100;2:100;3:100;4:100;5:100";
		result.starsScore = "2000;3000;4000";
		chapterData.levels.Add(result);
		return result;
	}
	
	void Awake()
	{
		// Only the first instance loads data; later duplicates return with their data still null.
		if (inst != null)
			return;
		
		inst = this;
		data = new RootData();
		Load();
		
		if (chaptersCount == 0)
		{
			AddChapter();
		}
	}

    IEnumerator StartLoad()
    {
        yield return StartCoroutine(LoadServer());
        // Leaving the Preloader always goes to Map, even if the download failed; any other scene
        // shows the error, or reloads itself to apply the new data.
        if (SceneManager.GetActiveScene().name == "Preloader")
        {
            SceneManager.LoadScene("Map");
        }
        else if (loadError != null)
        {
            UIMsgPanel.ShowMsg("levels download failed: " + loadError);
        }
        else
        {
            UIMsgPanel.ShowMsg("Loading...");
            UIMsgPanel.prevMsg = string.Format("levels v{0} successfully downloaded from the server", version);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void Load()
	{
		if (textAsset != null)
		{
			LoadFromString(textAsset.text);
		}
	}
	
	public void LoadFromString(string str)
	{
		var serializer = new XmlSerializer(typeof(LevelManager.RootData));
		var reader = new StringReader(str);
		// Replaces the whole tree; unlike after a server load, the selection indexes are not
		// clamped here.
		data = serializer.Deserialize(reader) as LevelManager.RootData;
	}

    string loadError;

    public void LoadFromServer()
    {
        StartCoroutine(StartLoad());
    }
	
	public IEnumerator LoadServer()
    {
        var serializer = new XmlSerializer(typeof(LevelManager.RootData));
        var www = new WWW(string.Format("https://levels.example/game/{0}level.txt?u=" + UnityEngine.Random.Range(0, 10000000), version));
		yield return www;
		loadError = www.error;

        // A reply containing "Not Found" keeps the current data and only logs a warning; an empty
        // reply sets loadError and stops before the chapter check.
        if (www.text.IndexOf("Not Found") >= 0)
        {
            Debug.LogWarningFormat("LevelManager.LoadServer fail - {0} this version not found", version);
        }
        else
        {
            if (string.IsNullOrEmpty(www.text))
            {
                Debug.LogError("LevelManager.LoadServer - fail, text == null");
                loadError = www.error ?? "empty reply";
                yield break;
            }

            // A null XmlResolver stops the reader from resolving external entities or DTDs in the
            // downloaded text.
            var reader = XmlReader.Create(new StringReader(www.text), new XmlReaderSettings() { XmlResolver = null });
            data = serializer.Deserialize(reader) as LevelManager.RootData;
        }

		if (chaptersCount == 0)
		{
			AddChapter();
		}
		// The selected level is kept inside the new levels (the setter clamps it).
		selectLevel = selectLevel;
		
		Debug.Log("LevelManager.LoadServer");
		
	}
	
	public void Save()
	{
		data.version = version;
		var serializer = new XmlSerializer(typeof(LevelManager.RootData));
		string finalPath = filePath;
		// Writes to persistentDataPath/levels.xml; FileMode.Create truncates any existing file.
		finalPath = Application.persistentDataPath + "/levels.xml";
		var stream = new FileStream(finalPath, FileMode.Create);
		serializer.Serialize(stream, data);
		stream.Close();
		Debug.Log("LevelManager.Save - " + finalPath);
	}
	
	public string GetLevelsStr()
	{
		// Stamps the current version onto the data before serializing, so the output carries it in
		// the root version attribute.
		data.version = version;
		var serializer = new XmlSerializer(typeof(LevelManager.RootData));
		var sw = new StringWriter();
		serializer.Serialize(sw, data);
		return sw.ToString();
	}
	
}
