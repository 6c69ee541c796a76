/*
 * Drives the startup scene: a coroutine waits for GameData, optionally syncs game data,
 * initializes the social layer and ParseMenager, then loads the Map scene. LateUpdate fills the
 * progress bar with the larger of elapsed-time progress and completed steps.
 */
using Facebook.Unity;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Preloader : MonoBehaviour
{
    public Text version;

    public Slider progressBar;

    void Awake()
    {
        // With hourServer 18 the first test is true, so nextTime is always tomorrow at 17:00; it
        // is only logged.
        int hourServer = 18;
        DateTime cur = DateTime.Now;
        DateTime nextTime = new DateTime(cur.Year, cur.Month, cur.Day);
        nextTime = nextTime.AddHours(17);
        if (hourServer > 17 || (17 - hourServer) <= 4)
        {
            nextTime = nextTime.AddDays(1);
        }

        Debug.Log("nextTime: " + nextTime);
        Debug.Log("dailyBonus: " + GameSave.inst.dailyBonus);
        Debug.Log("lastTime: " + GameSave.inst.lastPlay);
        // One of the two objects stays active, chosen by loadGameData.
        gameData.SetActive(loadGameData);
        if (gameDataBundle != null)
            gameDataBundle.SetActive(!loadGameData);
        StartCoroutine(Init());
    }

    float syncPart = 20f;
    float waitTime = 3;
    /// <summary>
    /// Each finished step adds syncPart, 20, reaching 80 after four steps; the bar is hidden before
    /// the Facebook init and the scene load.
    /// </summary>
    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.1f);
        progressSync = 0;
        waitTime = loadGameData ? 15 : 3;
        yield return new WaitForEndOfFrame();
        while (GameData.inst == null)
        {
            yield return 0;
        }
        progressSync += syncPart;
        if (loadGameData)
        {
            yield return StartCoroutine(GameData.inst.GetComponent<GameDataConnecter>().Sync());
        }

        progressSync += syncPart;
        Debug.Log("Preloader - Start init SocialManager");
        SocialManager.inst.Init();
        while (!SocialManager.inst.isInit)
        {
            yield return 0;
        }
        Debug.Log("Preloader - End init SocialManager");
        progressSync += syncPart;
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(ParseMenager.inst.PreloaderInit());
        progressSync += syncPart;
        yield return new WaitForSeconds(0.1f);
        progressBar.transform.parent.gameObject.SetActive(false);
        // Facebook is initialized only on the mobile social type and only when not already
        // initialized.
        if (SocialManager.inst.social == SocialManager.SocialType.mobile && !FB.IsInitialized)
        {
            FB.Init();
        }
        LoadingMenager.inst.Load("Map");
    }

    public bool loadGameData;
    public GameObject gameData;
    public GameObject gameDataBundle;

    public void OnClickPlayBtn()
    {
        LoadingMenager.inst.Load("Map");
    }

    public void OnClickConnectBtn()
    {
        SocialManager.inst.Login();
    }

    float timer;
    float progressSync;
    /// <summary>
    /// E.g. waitTime 3 and 1.5 s elapsed gives 50; with progressSync 40 the bar shows 50, with 60
    /// it shows 60. Time alone reaches 100 after waitTime.
    /// </summary>
    void LateUpdate()
    {
        timer = Mathf.Min(timer + Time.unscaledDeltaTime, waitTime);
        float curProgress = (timer / waitTime) * 100;
        if (progressSync > curProgress)
        {
            RefreshProgress(progressSync);
        }
        else
        {
            RefreshProgress(curProgress);
        }
    }

    void RefreshProgress(float progress)
    {
        if (progressBar != null)
        {
            progressBar.value = progress;
        }
    }
}
