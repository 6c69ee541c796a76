/*
 * Tracks when the player last slept and woke, plus a 0–100 cheerfulness value, writing each to
 * GameSave as a string whenever it is set. Start reloads them and decides whether the player is
 * still asleep: a sleep later than the last wake-up lasts cheerfulness percent of the 8-hour
 * sleepTime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SleepManager : MonoBehaviour {

    public static SleepManager inst;

    const float sleepTime = 8f;
    const float wakingTime = 16f;

    DateTime _timeLastSleep;
    public DateTime TimeLastSleep {
        get {
            return _timeLastSleep;
        }
        set {
            _timeLastSleep = value;
            GameSave.inst.SetDataStr("LastSleep", value.ToString());
        }
    }

    DateTime _timeLastWakeUp;
    public DateTime TimeLastWakeUp {
        get {
            return _timeLastWakeUp;
        }
        set {
            _timeLastWakeUp = value;
            GameSave.inst.SetDataStr("LastWakeUp", value.ToString());
        }
    }

    public float curCheerfulness;
    public bool isSleep;

    float _cheerfulness;
    public float Cheerfulness {
        get {
            return _cheerfulness;
        }
        set {
            _cheerfulness = Mathf.Clamp(value, 0f, 100f);
            GameSave.inst.SetDataStr("CheerfulnessPoint", Mathf.Clamp(value, 0f, 100f).ToString());
        }
    }

    void Awake () {
        if(inst == null) {
            inst = this;
        }

    }
    
	// Use this for initialization
	void Start () {
        // On first run the defaults put the last sleep 8 hours before the last wake-up with full
        // cheerfulness, so Start takes the awake branch.
        TimeLastSleep = DateTime.Parse(GameSave.inst.GetDataStr("LastSleep", DateTime.Now.AddHours(-sleepTime).ToString()));
        TimeLastWakeUp = DateTime.Parse(GameSave.inst.GetDataStr("LastWakeUp", DateTime.Now.ToString()));
        Cheerfulness = float.Parse(GameSave.inst.GetDataStr("CheerfulnessPoint", "100"));

        if (TimeLastSleep > TimeLastWakeUp)
        {
            // Example: a sleep at 22:00 with cheerfulness 50 lasts 50 × 8 / 100 = 4 hours, giving
            // a wake-up at 02:00.
            TimeLastWakeUp = TimeLastSleep.AddHours(Cheerfulness * sleepTime / 100f);
            // Still asleep until the planned wake-up.
            if (TimeLastWakeUp > DateTime.Now)
            {
                isSleep = true;
                UIMap.current.sleepPanel.Show();
            }
            else
            {
                isSleep = false;
            }
        }
        else
        {
            isSleep = false;
            // In the awake case the wake-up is reset to the sleep time plus a full 8 hours, and
            // that value is also written to the save.
            TimeLastWakeUp = TimeLastSleep.AddHours(sleepTime);
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    float GetTotalHours(DateTime lastTime) {
        DateTime now = DateTime.Now;

        return (float)(now - lastTime).TotalHours;
    }

    public void GoToSleep() {
        TimeLastSleep = DateTime.Now;
    }

    public void WakeUp()
    {
        TimeLastWakeUp = DateTime.Now;
    }
}
