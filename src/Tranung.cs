/*
 * Paid training minigame. StartTraning charges 60 money and starts a 20 s run over 30 m. Taps
 * through NornemexAddSpeed raise a decaying speed, which Update turns into distance covered and
 * animation speed. ShowWinTraningPanel ends the run by time or distance, gives rewards only when
 * the run is finished in time, and keeps the best time as a text record in GameSave.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class Tranung : MonoBehaviour {
    public static Tranung inst;
    public Animator myAnimator;
    public Slider mySlider;
    public GameObject TraningWindow;
    public GameObject btnStartTraining;
    public GameObject btnGameBall;
    public Text textDistance;
    public Text textTimerGame;

    public GameObject WinTraningPanel;
    public GameObject NewLabel;
    public GameObject GameOwer;

    public Text distanceText;
    public Text timeText;
    public Text speedText;
    public Text recordText;

    private bool isTraning;
    /// <summary>
    /// Run length in seconds and track length in meters; the result calculations use both.
    /// </summary>
    private const float constTime = 20f;
    private const float constDistance = 30f;
    private float timerGame;
    private bool isShowWindow;
    public float mySpeed;
    private float distance = constDistance;
    void Awake()
    {
        if (inst == null)
        {
            inst = this;
        }
    }

	private void Update () {
		// Counts down only during a run. The label shows one decimal, for example 12.34 as 12.3.
		if (timerGame > 0 && isTraning)
		{
			timerGame -= Time.deltaTime;
            string timeFormat = string.Empty;
            if (!LocalizationManager.TryGetTermTranslation("trainingTimeText", out timeFormat)) {
                timeFormat = "{0} sec";
            }

			textTimerGame.text = string.Format(timeFormat, timerGame.ToString("#.#"));
		}
                else if (timerGame < 0 && isTraning)
                {
                    // The timer went below zero this frame. Clamping it to 0 makes the elapsed
                    // time exactly 20 in the result.
                    timerGame = 0;
                    textTimerGame.text = timerGame.ToString();
                    ShowWinTraningPanel();
                }

        float slowDown = 0.3f;
		if (mySpeed > 0 && isTraning) {
			// Speed decays by 0.3 per second, so a single 0.2 tap fades in about 0.67 s.
			mySpeed -= slowDown * Time.deltaTime;
            AnimatorAddSpeed(1 + mySpeed);
            mySlider.value = mySpeed;
            // At speed 1, the distance left shrinks by 1.21 m per second, because 0.21 is added on
            // top of the speed.
            distance -= ((mySpeed + 0.21f) * Time.deltaTime);
            string distanceFormat = string.Empty;
            if (!LocalizationManager.TryGetTermTranslation("trainingDistanceText", out distanceFormat)) {
                distanceFormat = "{0} m";
            }

            textDistance.text = string.Format(distanceFormat, distance.ToString("#.##"));
		} else if (mySpeed < 0 && isTraning) {
            AnimatorStandartSpeed();
        }

		// Reaching the finish stops the run. Setting distance to 0 makes this fire once, and
		// isShowWindow blocks further taps.
		if (distance < 0) {
			mySpeed = 0;
			distance = 0;
			myAnimator.Play("Idle");
			isShowWindow = true;
			AnimatorStandartSpeed();
			ShowWinTraningPanel();
		}

		// Above speed 3, the training meter is topped up by 100 while it is below 90.
		if (mySpeed > 3 && TimeManager.inst.curPointTraining < 90) {
			TimeManager.inst.AddTraining(100, DateTime.Now);
		}

	}
	
	public void AnimatorAddSpeed(float speed) {
		myAnimator.speed = speed;
	}
	
	public void AnimatorStandartSpeed() {
		myAnimator.speed = 1f;
	}

	public void NornemexAddSpeed() {
		// Works only during a run with no result window open. Each tap adds 0.2 while speed is
		// below 2.5, so speed can reach about 2.7.
		if (!isShowWindow && isTraning && mySpeed < 2.5)
		mySpeed += 0.2f;
	}

	public void ClearTraining() {
		AnimatorStandartSpeed();
		isTraning = false;
	}

    public void StartTraning()
    {
		// The training meter must be below 80. Otherwise the refuse animation plays and nothing is
		// charged.
		if (TimeManager.inst.curPointTraining < 80f) {
			// Money is spent only if the player can afford it; otherwise the no-money panel opens.
			if (GameSave.inst.TrySpendMoney(60)) {
				myAnimator.Play("Wheal");
				btnStartTraining.SetActive(false);
				btnGameBall.SetActive(false);
				TraningWindow.SetActive(true);
				timerGame = constTime;
				distance = constDistance;
				mySpeed = 0;
				isShowWindow = false;
				isTraning = true;
				mySlider.value = mySpeed;
                string distanceFormat = string.Empty;
                if (!LocalizationManager.TryGetTermTranslation("trainingDistanceText", out distanceFormat)) {
                    distanceFormat = "{0} m";
                }

                textDistance.text = string.Format(distanceFormat, distance.ToString("#.##"));
			} else {
				UIMap.current.noMoneyPanel.Show();
			}
		} else {
			myAnimator.Play("Refuse");
		}
    }

    public void ShowWinTraningPanel()
    {
        // Computes elapsed time and distance covered. For example, finishing 30 m with 7.5 s left
        // gives 12.5 s and a speed of 2.4, shown as 2.
        float timer = constTime - timerGame;
        float valDis = constDistance - distance;
        float valSpeed = valDis / timer;
        AnimatorStandartSpeed();
        myAnimator.Play("Idle");
        TraningWindow.SetActive(false);
        isTraning = false;
        WinTraningPanel.SetActive(true);
        string distanceFormat = string.Empty;
        if (!LocalizationManager.TryGetTermTranslation("trainingDistanceText", out distanceFormat)) {
            distanceFormat = "{0} m";
        }

        textDistance.text = string.Format(distanceFormat, distance.ToString("#.##"));
        string speedFormat = string.Empty;
        if (!LocalizationManager.TryGetTermTranslation("trainingSpeedText", out speedFormat)) {
            speedFormat = "{0} m/s";
        }

        speedText.text = string.Format(speedFormat, valSpeed.ToString("0"));

        // The timer ran out. The game-over label shows, the time row and its parent are hidden,
        // and no rewards are given.
        if (timerGame <= 0)
        {
            GameOwer.SetActive(true);
            timeText.gameObject.SetActive(false);
            timeText.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Finished in time: grants 300 experience, a full training top-up and one Training
            // statistic.
            NornemexLevelManager.inst.AddExperience(300);
            TimeManager.inst.AddTraining(100, DateTime.Now);
            GameStatistic.SendVar(StatID.Training, 1);
            GameOwer.SetActive(false);
            timeText.gameObject.SetActive(true);
            timeText.gameObject.transform.parent.gameObject.SetActive(true);
            string timeFormat = string.Empty;
            if (!LocalizationManager.TryGetTermTranslation("trainingTimeText", out timeFormat)) {
                timeFormat = "{0} sec";
            }

            timeText.text = string.Format(timeFormat, timer.ToString("#.#"));
        }
        // The record is stored as text with one decimal and defaults to 20, the full run length.
        string record = GameSave.inst.GetDataStr("TraningRecord", "20");
        // A lower elapsed time is better. A timed-out run has elapsed 20, so it cannot beat the
        // default.
        if (timer < float.Parse(record))
        {
            string timeFormat = string.Empty;
            if (!LocalizationManager.TryGetTermTranslation("trainingTimeText", out timeFormat)) {
                timeFormat = "{0} sec";
            }

            recordText.text = string.Format(timeFormat, timer.ToString("#.#"));
            GameSave.inst.SetDataStr("TraningRecord", timer.ToString("#.#"));
            NewLabel.SetActive(true);
        }
        else
        {
            string timeFormat = string.Empty;
            if (!LocalizationManager.TryGetTermTranslation("trainingTimeText", out timeFormat)) {
                timeFormat = "{0} sec";
            }

            recordText.text = string.Format(timeFormat, record);
            NewLabel.SetActive(false);
        }
    }
    public void HideWinTraningPanel()
    {
        // Restores the start buttons that StartTraning hid.
        WinTraningPanel.SetActive(false);
        btnStartTraining.SetActive(true);
        btnGameBall.SetActive(true);
    }

}
