/*
 * Keeps the player's persistent state as a scene singleton. Numeric values live in Exp.PlayerData
 * and strings in a private map, and both are folded into a DataRoot that JsonUtility serializes
 * into one PlayerPrefs entry. Awake loads that entry once. Setters call DirtSave, and LateUpdate
 * then writes at most once per frame, while OnApplicationQuit always writes. Lives regenerate on a
 * deadline held in timeNextLife, which CalcLife settles against the wall clock on load and
 * whenever the deadline passes. Bar counters, volumes and language bypass DataRoot and go straight
 * to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class GameSave : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only; later instances leave it alone.
    /// </summary>
    public static GameSave inst { get; private set; }
    /// <summary>
    /// Replaced wholesale by Load and SetDefault; null until Awake runs.
    /// </summary>
    public DataRoot root { get; private set; }
    /// <summary>
    /// The numLife setter reads this to decide whether to clear or restart the life timer.
    /// </summary>
    public bool lifeIsFull { get { return numLife >= maxNumLife; } }

    /// <summary>
    /// Stored in Exp.PlayerData, so it travels inside the JSON save rather than under its own
    /// PlayerPrefs key; SetResultLevel caps it at the level count.
    /// </summary>
    public int currentLevel
    {
        get { return Exp.PlayerData.GetInt("currentLevel"); }
        set { Exp.PlayerData.Set("currentLevel", value); }
    }

    /// <summary>
    /// The three bar slots default to levels 0, 1 and 2 and counterLevel defaults to 2. SetDefault
    /// deletes these keys so a new save falls back to those defaults, and they are not part of
    /// DataRoot.
    /// </summary>
    public int countbar1
    {
        get { return PlayerPrefs.GetInt("countbar1", 0); }
        set { PlayerPrefs.SetInt("countbar1", value); }
    }

    public int countbar2
    {
        get { return PlayerPrefs.GetInt("countbar2", 1); }
        set { PlayerPrefs.SetInt("countbar2", value); }
    }

    public int countbar3
    {
        get { return PlayerPrefs.GetInt("countbar3", 2); }
        set { PlayerPrefs.SetInt("countbar3", value); }
    }

    public int counterLevel
    {
        get {
            return PlayerPrefs.GetInt("counterLevel", 2); }
        set { PlayerPrefs.SetInt("counterLevel", value); }
    }

    /// <summary>
    /// One numeric entry of Exp.PlayerData in the JSON save; Save rebuilds the list from all data
    /// and Load copies it back.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public string key;
        public float data;
    }

    [Serializable]
    public class SaveDataStr
    {
        public string key;
        public string data;
    }

    [Serializable]
    public class LevelResultData
    {
        public int score;
    }

    /// <summary>
    /// The whole object serialized by JsonUtility; times are strings made by DateTime.ToString and
    /// read back with DateTime.Parse, and playerName holds Base64 text.
    /// </summary>
    [Serializable]
    public class DataRoot
    {
        public string uniqueID = string.Empty;
        public string playerName = string.Empty;
        public string lastStartTime = string.Empty;
        public string saveDate = string.Empty;
        public string stimeNextLife = string.Empty;

        public List<LevelResultData> result = new List<LevelResultData>();
        public List<SaveData> data = new List<SaveData>();
        public List<SaveDataStr> dataStr = new List<SaveDataStr>();

        public LevelStat levelStat = new LevelStat();
    }


    /// <summary>
    /// Per-level attempt counters for analytics, saved inside DataRoot; they carry over between
    /// attempts at one level and reset when Try sees another level.
    /// </summary>
    [Serializable]
    public class LevelStat
    {
        public int index = -1;
        public int tryCount;
        public int failCount;
        public int quitCount;

        public int nearWinCount;

        public bool replay;

        /// <summary>
        /// E.g. index 4 with tryCount 2: Try(4) gives tryCount 3, while Try(5) resets first and
        /// gives index 5, tryCount 1.
        /// </summary>
        public void Try(int level)
        {
            if (index != level)
                Reset();
            index = level;
            ++tryCount;
            Analitics.SendEvent("LevelTry", new Dictionary<string, object>() {
                    {"level",index},
                    {"try_count",tryCount},
                });
        }

        public void Win()
        {
            UISammaryPanel.SendStatistic();
            // fuuu is tryCount over nearWinCount in integer division, e.g. 7 tries with 2 near
            // wins gives 3; with no near wins it is 0 to avoid dividing by zero.
            Analitics.SendEvent("LevelComplete", new Dictionary<string, object>() {
                    {"level",index},
                    {"try_count",tryCount},
                    {"fail_count",failCount},
                    {"quit_count",quitCount},
                    {"used_steps",Level.current.mainReq.val},
                    {"level_steps",Level.current.mainReq.needVal},
                    {"near_win_count",nearWinCount},
                    {"fuuu",nearWinCount != 0 ? tryCount / nearWinCount : 0 },
                });
        }

        public void Lost()
        {
            UISammaryPanel.SendStatistic();
            // Incremented before sending, so the event carries the count including this loss.
            ++failCount;
            Analitics.SendEvent("LevelFail", new Dictionary<string, object>() {
                    {"level",index},
                    {"try_count",tryCount},
                    {"fail_count",failCount},
                    {"quit_count",quitCount},
                });
            // A loss counts as a near win when Level.current.totalGoals is below 5; such losses
            // bump nearWinCount and send an extra event that includes the replay flag.
            float totalGoals = Level.current.totalGoals;
            if (totalGoals < 5f)
            {
                ++nearWinCount;
                Analitics.SendEvent("LevelNearWin", new Dictionary<string, object>() {
                        {"level",index},
                        {"try_count",tryCount},
                        {"fail_count",failCount},
                        {"quit_count",quitCount},
                        {"total_goals",totalGoals },
                        {"replay",replay },
                    });
            }
        }

        public void Quit()
        {
            UISammaryPanel.SendStatistic();
            ++quitCount;
            Analitics.SendEvent("LevelQuit", new Dictionary<string, object>() {
                    {"level",index},
                    {"try_count",tryCount},
                    {"fail_count",failCount},
                    {"quit_count",quitCount},
                });
        }
        /// <summary>
        /// index -1 matches no level, so the next Try resets again and starts its counters from
        /// zero.
        /// </summary>
        public void Reset()
        {
            index = -1;
            tryCount = 0;
            nearWinCount = 0;
            failCount = 0;
            quitCount = 0;
            replay = false;
        }
    }

    /// <summary>
    /// PlayerPrefs key holding the whole JSON save; under a different key the game would start from
    /// defaults.
    /// </summary>
    string version = "GameSave.v5";
    /// <summary>
    /// String values persisted through DataRoot.dataStr; filled by Load and written back by Save.
    /// </summary>
    Dictionary<string, string> _mapDataStr = new Dictionary<string, string>();

    /// <summary>
    /// The private setter clamps to 0..maxNumLife and maintains the timer: when full it clears
    /// timeNextLife; when not full it sets a new deadline one interval from now only if the old one
    /// has passed, so losing a life while a timer runs keeps the current deadline.
    /// </summary>
    public int numLife
    {
        get { return Exp.PlayerData.GetInt("life"); }
        private set
        {
            // The check uses the unclamped value, so setting 6 at a full 5 still runs the body and
            // marks the save dirty.
            if (numLife != value)
            {
                Exp.PlayerData.Set("life", Mathf.Clamp(value, 0, maxNumLife));
                if (lifeIsFull)
                {
                    timeNextLife = DateTime.MinValue;
                }
                else
                {
                    var now = DateTime.Now;
                    if (now >= timeNextLife)
                    {
                        timeNextLife = now.AddMilliseconds(timeGotLife);
                    }
                }
                DirtSave();
            }
        }
    }

    /// <summary>
    /// Both default to today's short date string when never set, so a first read looks like the
    /// current day.
    /// </summary>
    public string lastBonus { get { return PlayerPrefs.GetString("lastBonus", DateTime.Now.ToShortDateString()); } set { PlayerPrefs.SetString("lastBonus", value); } }
    public string lastPlay { get { return PlayerPrefs.GetString("lastPlay", DateTime.Now.ToShortDateString()); } set { PlayerPrefs.SetString("lastPlay", value); } }

    /// <summary>
    /// Stored as 1 or 0 in PlayerPrefs.
    /// </summary>
    public bool hasDailyBonus { get { return PlayerPrefs.GetInt("hasDailyBonus", 0) == 1; } set { PlayerPrefs.SetInt("hasDailyBonus", value ? 1 : 0); } }
    public int dailyBonus { get { return PlayerPrefs.GetInt("dailyBonus", 0); } set { PlayerPrefs.SetInt("dailyBonus", value); } }

    /// <summary>
    /// MinValue means no life is pending; CalcLife treats it, while lives are short, as a missing
    /// timer and starts one.
    /// </summary>
    public DateTime timeNextLife = DateTime.MinValue;

    /// <summary>
    /// Milliseconds per regenerated life.
    /// </summary>
    int timeGotLife = 1200000;//mc //20*60*1000
    public int maxNumLife = 5;

    /// <summary>
    /// Only sets the flag; the write happens in the next LateUpdate, so several changes in one
    /// frame cost one Save.
    /// </summary>
    public void DirtSave()
    {
        _dirtSave = true;
    }

    bool _dirtSave;

    public AudioMixer audioMixer;

    /// <summary>
    /// Maps a 0..1 value to mixer decibels as -80 + sqrt(v)*80: 1 gives 0, 0.25 gives -40, 0 gives
    /// -80. The sfx value also drives the voice group.
    /// </summary>
    public void SetSfx(float sfxValue)
    {
        PlayerPrefs.SetFloat("sfxMute", sfxValue);
        audioMixer.SetFloat("sfx", -80 + Mathf.Sqrt(sfxValue) * 80);
        SetVoice(sfxValue);
    }

    public void SetMusic(float musicValue)
    {
        // Same curve as SetSfx, but leaves the voice group alone.
        PlayerPrefs.SetFloat("musicMute", musicValue);
        audioMixer.SetFloat("music", -80 + Mathf.Sqrt(musicValue) * 80);
    }

    public void SetVoice(float voiceValue)
    {
        audioMixer.SetFloat("nornemexVoice", -80 + Mathf.Sqrt(voiceValue) * 80);
    }

    /// <summary>
    /// Kept in root as Base64 of the UTF-8 bytes, so any characters survive the JSON round trip; an
    /// empty stored value reads as an empty name.
    /// </summary>
    public string playerName
    {
        get
        {
            if (string.IsNullOrEmpty(root.playerName))
                return string.Empty;
            byte[] bytes = Convert.FromBase64String(root.playerName);
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
        set
        {
            root.playerName = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value));
        }
    }

    /// <summary>
    /// On the vk social type the getter answers Russian whatever is stored. The setter stores any
    /// value under Languega but switches I2 only when it has that language.
    /// </summary>
    public string language
    {
        get
        {
            if (SocialManager.inst.social == SocialManager.SocialType.vk)
                return "Russian";
            return PlayerPrefs.GetString("Languega", I2.Loc.LocalizationManager.CurrentLanguage);
        }
        set
        {
            PlayerPrefs.SetString("Languega", value);
            if (I2.Loc.LocalizationManager.HasLanguage(value))
            {
                I2.Loc.LocalizationManager.CurrentLanguage = value;
            }
        }
    }

    /// <summary>
    /// numMoney, numPrem and uniqueIndex share one rule: a value equal to the current one is not
    /// written and does not mark the save dirty.
    /// </summary>
    public int numMoney
    {
        get { return Exp.PlayerData.GetInt("money"); }
        set
        {
            if (numMoney != value)
            {
                Exp.PlayerData.Set("money", value);
                DirtSave();
            }
        }
    }

    public int numPrem
    {
        get { return Exp.PlayerData.GetInt("prem"); }
        set
        {
            if (numPrem != value)
            {
                Exp.PlayerData.Set("prem", value);
                DirtSave();
            }
        }
    }

    public int uniqueIndex
    {
        get { return Exp.PlayerData.GetInt("uniqueIndex"); }
        set
        {
            if (uniqueIndex != value)
            {
                Exp.PlayerData.Set("uniqueIndex", value);
                DirtSave();
            }
        }
    }

    /// <summary>
    /// CrystalUse is sent on every call, even when the balance is short; the statistic and the
    /// deduction happen only on success. E.g. 10 crystals and count 12 returns false and leaves 10.
    /// </summary>
    public bool TrySpendPrem(int count)
    {
        Analitics.SendEvent("CrystalUse", new Dictionary<string, object>() {
                    {"lvl",inst.currentLevel},
                });
        var prem = numPrem;
        if (prem >= count)
        {
            GameStatistic.inst.SendVar("Сrystal", count);
            prem -= count;
            numPrem = prem;
            return true;
        }
        return false;
    }

    /// <summary>
    /// E.g. 300 coins and count 100 leaves 200 and returns true; a larger count changes nothing.
    /// </summary>
    public bool TrySpendMoney(int count)
    {
        var money = numMoney;
        if (money >= count)
        {
            money -= count;
            numMoney = money;
            return true;
        }
        return false;
    }

    /// <summary>
    /// A second GameSave returns before touching inst or loading, so only the first instance loads
    /// data.
    /// </summary>
    void Awake()
    {
        if (inst != null)
            return;

        inst = this;
        // GetString yields an empty string for a missing key, which Load treats as a new player.
        Load(PlayerPrefs.GetString(version));

        // Falls back to an empty root if Load left none.
        if (root == null)
        {
            root = new DataRoot();
        }
    }

    /// <summary>
    /// Inserts or overwrites; the value reaches PlayerPrefs only on a later Save, and this method
    /// does not mark the save dirty.
    /// </summary>
    public void SetDataStr(string key, string data)
    {
        if (_mapDataStr.ContainsKey(key))
        {
            _mapDataStr[key] = data;
        }
        else
        {
            _mapDataStr.Add(key, data);
        }
    }

    /// <summary>
    /// A missing key is stored with the given default, so the default is persisted by the next Save
    /// and later reads return it even when called with another default.
    /// </summary>
    public string GetDataStr(string key, string def = "")
    {
        string result;
        if (_mapDataStr.TryGetValue(key, out result))
        {
            return result;
        }
        else
        {
            _mapDataStr.Add(key, def);
            return def;
        }
    }

    /// <summary>
    /// Applies stored volumes with the same curve as SetSfx and SetMusic, full volume when never
    /// set; the voice group is not set here.
    /// </summary>
    void Start()
    {
        audioMixer.SetFloat("sfx", -80 + Mathf.Sqrt(PlayerPrefs.GetFloat("sfxMute", 1f)) * 80);
        audioMixer.SetFloat("music", -80 + Mathf.Sqrt(PlayerPrefs.GetFloat("musicMute", 1f)) * 80);
        // Reassigning the getter's result pushes the stored language into I2.
        language = language;
    }

    /// <summary>
    /// Returns 20 for each missing life, e.g. 40 with 3 of 5 lives.
    /// </summary>
    public int CalcFullLifeTime()
    {
        return (maxNumLife - numLife) * 20;
    }

    /// <summary>
    /// Credits one life for reaching the deadline plus one per full interval after it, capped at
    /// maxNumLife. E.g. deadline 10:00 and now 10:50: 3000000 ms passed, 1 + 3000000/1200000 = 3
    /// lives, and if still not full the next deadline is 10:00 + 60 minutes = 11:00.
    /// </summary>
    void CalcLife()
    {
        if (lifeIsFull)
            return;
        var now = DateTime.Now;
        var gotTime = timeNextLife;
        if (gotTime != DateTime.MinValue)
        {
            if (now >= gotTime)
            {
                var timeSpan = now - gotTime;
                long passedMs = Math.Abs((long)timeSpan.TotalMilliseconds);
                int gotLife = (int)Math.Min(1 + passedMs / timeGotLife, maxNumLife);
                Debug.Log("GameSave.CalcLife - CalcLife Live add " + gotLife);
                // The setter clamps and may move timeNextLife to now plus one interval; the
                // assignment below overwrites that so the schedule stays anchored to the old
                // deadline.
                numLife += gotLife;
                if (!lifeIsFull)
                {
                    timeNextLife = gotTime.AddMilliseconds(gotLife * timeGotLife);
                    DirtSave();
                }
            }
        }
        else
        {
            // Lives are short but no timer runs: start one interval from now.
            Debug.LogWarning("GameSave.CalcLife - timeNextLife == MinValue");
            timeNextLife = now.AddMilliseconds(timeGotLife);
            DirtSave();
        }
    }

    /// <summary>
    /// Checks the life deadline before saving, so lives credited here are written in the same
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (timeNextLife != DateTime.MinValue)
        {
            var now = DateTime.Now;
            if (now >= timeNextLife)
            {
                Debug.Log("GameSave.LateUpdate - got live");
                CalcLife();
            }
        }

        if (_dirtSave)
            Save();
    }


    /// <summary>
    /// Milliseconds of local time since DateTime's zero point, from Ticks divided by
    /// TicksPerMillisecond.
    /// </summary>
    public static long GetRealTime()
    {
        var now = DateTime.Now;
        var t = now.Ticks;
        return t / TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// Linear scan returning the first entry with the key, or 0 when none matches.
    /// </summary>
    public static float GetSaveData(List<SaveData> list, string key)
    {
        foreach (var item in list)
        {
            if (item.key == key)
                return item.data;
        }
        return 0;
    }

    /// <summary>
    /// Goes through the clamped setter, so at 0 lives it stays 0.
    /// </summary>
    public void RobLife()
    {
        numLife -= 1;
    }

    public void AddLife(int count)
    {
        numLife += count;
    }

    /// <summary>
    /// Pays GameData.inst.priceLifeItem crystals; AddLife(maxNumLife) is clamped, so lives end at
    /// the maximum.
    /// </summary>
    public bool TryRefillLifes()
    {
        if (TrySpendPrem(GameData.inst.priceLifeItem))
        {
            AddLife(maxNumLife);
            return true;
        }
        return false;
    }

    public bool canPlay
    {
        get { return numLife > 0; }
    }

    /// <summary>
    /// Pads root.result with zero-score entries up to index, e.g. Count 2 and index 4 adds three
    /// entries, so every lower level also gets a slot.
    /// </summary>
    LevelResultData SafeGetResult(int index)
    {
        while (index >= root.result.Count)
        {
            root.result.Add(new LevelResultData { score = 0 });
        }
        return root.result[index];
    }

    public void SetResultLevel(int index, int score)
    {
        var data = SafeGetResult(index);
        // A worse replay does not lower the stored score.
        data.score = Math.Max(score, data.score);
        // The counter advances only when a bar points at the finished level and takes the new one.
        if (countbar1 == index || countbar2 == index || countbar3 == index)
            counterLevel = Mathf.Min(counterLevel + 1, LevelManager.inst.GetLevelsCount(0));

        // With bars 0, 1, 2 and counterLevel 2, finishing level 1 raises counterLevel to 3 (capped
        // by LevelManager's count for group 0) and moves countbar2 to 3.
        if (countbar1 == index)
            countbar1 = counterLevel;
        if (countbar2 == index)
            countbar2 = counterLevel;
        if (countbar3 == index)
            countbar3 = counterLevel;

        // Advances currentLevel only when the finished level is at or past it, capped at the level
        // count; replays of earlier levels change nothing here.
        if (index >= currentLevel)
        {
            currentLevel = Mathf.Min(index + 1, LevelManager.inst.GetLevelsCount(0));
            DirtSave();
        }
    }

    /// <summary>
    /// Saves regardless of the dirty flag.
    /// </summary>
    void OnApplicationQuit()
    {
        Save();
    }

    /// <summary>
    /// Rebuilds all state from a JSON string: an empty string runs SetDefault, otherwise root is
    /// replaced by the parsed object. Saved numbers and strings are then pushed into Exp.PlayerData
    /// and the string map before the other managers load.
    /// </summary>
    public void Load(string dataStr)
    {
        _mapDataStr.Clear();
        if (string.IsNullOrEmpty(dataStr))
        {
            dataStr = string.Empty;
            SetDefault();
        }
        else
        {
            root = JsonUtility.FromJson<DataRoot>(dataStr);
        }

        foreach (var item in root.data)
        {
            Exp.PlayerData.Set(item.key, item.data);
        }

        foreach (var item in root.dataStr)
        {
            SetDataStr(item.key, item.data);
        }

        GameStatistic.inst.Load();
        AchievementsManager.inst.Load();

        if (TutorialMan.inst)
        {
            TutorialMan.inst.Load();
        }

        // Restores the life deadline, then CalcLife credits lives earned while the game was
        // closed.
        if (!string.IsNullOrEmpty(root.stimeNextLife))
        {
            timeNextLife = DateTime.Parse(root.stimeNextLife);
        }
        else
        {
            timeNextLife = DateTime.MinValue;
        }
        CalcLife();

        var now = DateTime.Now;
        var lastStart = now;
        if (!string.IsNullOrEmpty(root.lastStartTime))
        {
            lastStart = DateTime.Parse(root.lastStartTime);
        }
        // Counts calendar days, not 24-hour spans: 23:00 to 01:00 the next day is 1. One day sends
        // PlayDay +1, more than one sends the negated current play_day value, and the same day
        // sends nothing.
        var daysFromLastStart = (now.Date - lastStart.Date).Days;
        if (daysFromLastStart == 1)
        {
            GameStatistic.SendVar(StatID.PlayDay, 1);
        }
        else if (daysFromLastStart > 1)
        {
            GameStatistic.SendVar(StatID.PlayDay, -GameStatistic.inst.GetStatValue("play_day"));
            lastStart = now;
        }
        // Kept in root only; it reaches storage on the next Save.
        root.lastStartTime = now.ToString();

        Debug.Log("GameSave.Load()");
    }

    /// <summary>
    /// Clears the dirty flag first, lets the other managers save, then refills root from
    /// Exp.PlayerData and the string map, stamps time and device id, and writes the JSON to
    /// ParseMenager when present and to PlayerPrefs.
    /// </summary>
    public void Save()
    {
        _dirtSave = false;
        if (GameStatistic.inst != null)
            GameStatistic.inst.Save();
        if (AchievementsManager.inst)
            AchievementsManager.inst.Save();
        if (TutorialMan.inst)
        {
            TutorialMan.inst.Save();
        }

        // Returns after the other managers saved but before any PlayerPrefs write.
        if (root == null || root.data == null)
        {
            Debug.LogWarning("GameSave.Save - root == null");
            return;
        }

        root.data.Clear();
        var all = Exp.PlayerData.GetAllData();
        foreach (var item in all)
        {
            root.data.Add(new SaveData { key = item.Key, data = item.Value });
        }

        root.dataStr.Clear();
        foreach (var item in _mapDataStr)
        {
            root.dataStr.Add(new SaveDataStr { key = item.Key, data = item.Value });
        }

        // Written with ToString and read back by DateTime.Parse in Load.
        root.stimeNextLife = timeNextLife.ToString();
        root.saveDate = DateTime.Now.ToString();
        root.uniqueID = SystemInfo.deviceUniqueIdentifier;
        var dataStr = JsonUtility.ToJson(root);
        if (ParseMenager.inst)
            ParseMenager.inst.SavePlayerData(dataStr);
        PlayerPrefs.SetString(version, dataStr);
        PlayerPrefs.Save();

        Debug.Log("GameSave.Save()");
    }

    /// <summary>
    /// Reads Settings.Secure android_id through the Unity player's current activity and its
    /// ContentResolver using the Android Java bridge.
    /// </summary>
    public string GetAndroidID()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        return secure.CallStatic<string>("getString", contentResolver, "android_id");
    }

    /// <summary>
    /// Starts a new player: deletes the bar keys so their defaults return, clears the life timer,
    /// builds a fresh root, and sets full lives plus starting money and crystals from GameData, or
    /// 300 and 10 when GameData is absent.
    /// </summary>
    void SetDefault()
    {
        PlayerPrefs.DeleteKey("countbar1");
        PlayerPrefs.DeleteKey("countbar2");
        PlayerPrefs.DeleteKey("countbar3");
        PlayerPrefs.DeleteKey("counterLevel");
        timeNextLife = DateTime.MinValue;

        root = new DataRoot();
        root.uniqueID = SystemInfo.deviceUniqueIdentifier;
        Exp.PlayerData.Set("life", maxNumLife);
        if (GameData.inst)
        {
            Exp.PlayerData.Set("money", GameData.inst.startMoney);
            Exp.PlayerData.Set("prem", GameData.inst.startPrem);
        }
        else
        {
            Debug.LogWarning("GameSave.SetDefault - GameData.inst == null");
            Exp.PlayerData.Set("money", 300f);
            Exp.PlayerData.Set("prem", 10f);
        }
        // Russian is chosen on vk, or on a Russian system when I2 has Russian; otherwise the
        // stored language is left as is.
        if (SocialManager.inst&&SocialManager.inst.social == SocialManager.SocialType.vk)
        {
            language = "Russian";
        }
        else
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                    if (I2.Loc.LocalizationManager.HasLanguage("Russian"))
                        language = "Russian";
                    break;
            }

        }
        Debug.Log("GameSave.SetDefault()");
    }

    /// <summary>
    /// Wipes the stored maps, resets the other managers and returns to defaults; it does not mark
    /// the save dirty, so root reaches PlayerPrefs only on a later Save.
    /// </summary>
    public void Clear()
    {
        _mapDataStr.Clear();
        Exp.PlayerData.Clear();
        GameStatistic.inst.Reset();
        GameStatistic.inst.Load();
        AchievementsManager.inst.Reset();
        if (TutorialMan.inst)
        {
            TutorialMan.inst.Reset();
        }
        SetDefault();
    }
}
