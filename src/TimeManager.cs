/*
 * Tracks three needs, eating, sleep and training, each as a point value stored with the time it
 * was set, and persists both to GameSave. Current values are recomputed every frame and on each
 * scene load by draining 100 points per timeLength minutes from the stored value. The Add methods
 * rebase a need from its current value at a new time.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


public class TimeManager : MonoBehaviour {

    public static TimeManager inst;

    /// <summary>
    /// Minutes in which each need drops by a full 100 points.
    /// </summary>
    public int timeLengthEat = 10;
    public int timeLengthSleep = 20;
    public int timeLengthTraining = 30;

    public float curPointEat;
    public float curPointSleep;
    public float curPointTraining;

    float _pointLastEat;
    public float pointLastEat {
        get {
            return _pointLastEat;
        }
        private set {
            _pointLastEat = Mathf.Clamp(value, 0f, 100f);
            // The field keeps the clamped value but the save receives the raw one; Init's reload
            // clamps it again.
            GameSave.inst.SetDataStr ("EatPoint", value.ToString ());
        }
    }

    float _pointLastSleep;
    public float pointLastSleep {
        get {
            return _pointLastSleep;
        }
        private set {
            _pointLastSleep = Mathf.Clamp(value, 0f, 100f);
            GameSave.inst.SetDataStr("SleepPoint", value.ToString());
        }
    }

    float _pointLastTraining;
    public float pointLastTraining {
        get {
            return _pointLastTraining;
        }
        private set {
            _pointLastTraining = Mathf.Clamp(value, 0f, 100f);
            GameSave.inst.SetDataStr("TrainingPoint", value.ToString());
        }
    }

    DateTime _timeLastEat;
    public DateTime timeLastEat
    {
        get {
            return _timeLastEat;
        }
        private set {
            _timeLastEat = value;
            GameSave.inst.SetDataStr("LastEat", value.ToString());
        }
    }

    DateTime _timeLastSleep;
    public DateTime timeLastSleep {
        get {
            return _timeLastSleep;
        }
        private set {
            _timeLastSleep = value;
            // Uses the same LastSleep save key as SleepManager.TimeLastSleep.
            GameSave.inst.SetDataStr("LastSleep", value.ToString());
        }
    }

    DateTime _timeLastTraining;
    public DateTime TimeLastTraining {
        get {
            return _timeLastTraining;
        }
        private set {
            _timeLastTraining = value;
            GameSave.inst.SetDataStr("LastTraining", value.ToString());
        }
    }

	void Update () {
		CalculateEatPoint ();
        CalculateSleepPoint ();
        CalculateTrainingPoint ();

    }

    void Awake()
    {
        if(inst == null)
        {
            // Only the first instance subscribes, so a later duplicate neither becomes inst nor
            // reloads data.
            inst = this; 
			SceneManager.sceneLoaded += SceneLoad;
        }
    }

	void SceneLoad(Scene scene, LoadSceneMode mode) {
		Init ();
		CalculateEatPoint ();
		CalculateSleepPoint ();
		CalculateTrainingPoint ();
	}

    void Init()
    {
        pointLastEat = float.Parse (GameSave.inst.GetDataStr ("EatPoint", "0"));
        pointLastSleep = float.Parse (GameSave.inst.GetDataStr ("SleepPoint", "0"));
        pointLastTraining = float.Parse (GameSave.inst.GetDataStr ("TrainingPoint", "0"));

		// Missing times default to now, so a fresh save starts at 0 points with nothing elapsed.
		timeLastEat = DateTime.Parse (GameSave.inst.GetDataStr ("LastEat", DateTime.Now.ToString()));
		timeLastSleep = DateTime.Parse(GameSave.inst.GetDataStr("LastSleep", DateTime.Now.ToString()));
		TimeLastTraining = DateTime.Parse(GameSave.inst.GetDataStr("LastTraining", DateTime.Now.ToString()));
	}

	float GetTotalMinutes(DateTime lastTime) {
		DateTime now = DateTime.Now;
		return (float)(now - lastTime).TotalMinutes;
	}

    public void CalculateEatPoint()
    {
        // Example: stored 80, 5 minutes elapsed and timeLengthEat 10 give 80 − 0.5 × 100 = 30; the
        // result is not clamped and goes negative after enough time.
        curPointEat = pointLastEat - (GetTotalMinutes(timeLastEat) / timeLengthEat) * 100f;
    }

    public void CalculateSleepPoint()
    {
        curPointSleep = pointLastSleep - (GetTotalMinutes(timeLastSleep) / timeLengthSleep) * 100f;
    }

    public void CalculateTrainingPoint()
    {
        curPointTraining = pointLastTraining - (GetTotalMinutes(TimeLastTraining) / timeLengthTraining) * 100f;
    }

    public void AddEat(float addEat, float experience, DateTime time)
    {
        // Experience is truncated to int before it is granted.
        NornemexLevelManager.inst.AddExperience((int)experience);
        // The current value is clamped to 0..100 before adding, so a need drained to −40 counts as
        // 0 and adding 30 gives 30; the setter caps the sum at 100.
        pointLastEat = Mathf.Clamp(curPointEat, 0f, 100f) + addEat;
        // time becomes the new drain baseline, so a past time makes the value drop at once by the
        // minutes since then.
        timeLastEat = time;
    }

    public void AddSleep(float addSleep, DateTime time)
    {
        pointLastSleep = Mathf.Clamp(curPointSleep, 0f, 100f) + addSleep;
        timeLastSleep = time;
    }

    public void AddTraining(float addTraining, DateTime time)
    {
        pointLastTraining = Mathf.Clamp(curPointTraining, 0f, 100f) + addTraining;
        TimeLastTraining = time;
    }
}
