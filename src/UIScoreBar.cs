/*
 * Drives the level score slider and its star markers. Start places one marker per star threshold
 * and ties each one to a score requirement. Score changes arrive through a stat callback and are
 * animated into the slider in Update, and each completed requirement lights the matching star with
 * an effect.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

using Fx;

using Exp.Info;

public class UIScoreBar : MonoBehaviour 
{
    private Slider slider;
    private RectTransform stars;
    private RectTransform starsActive;

    private EffectProc effectProc;

    private float curValue;

    private List<Requirement> starsReq = new List<Requirement>();


    void Awake()
    {
        slider = GetComponentInChildren<Slider>();
        slider.value = 0;

        stars = transform.Find("Stars") as RectTransform;
        starsActive = transform.Find("StarsActive") as RectTransform;

        effectProc = GetComponent<EffectProc>();

    }

    void Start()
    {
        LevelManager.LevelData lvlData = LevelManager.inst.selectLevelData;

        // starsScore holds semicolon-separated thresholds, with the highest one third. For
        // "1000;2000;3000" the slider max is 3000 and the 2000 marker sits at two thirds of the
        // bar width.
        string[] starsScoreStr = lvlData.starsScore.Split(';');


        float max = float.Parse(starsScoreStr[2]);
        slider.maxValue = max;
        float width = stars.rect.width;

        for (int i = 0; i < starsScoreStr.Length; i++)
        {
            RectTransform starPos = stars.GetChild(i) as RectTransform;
            float score = float.Parse(starsScoreStr[i]);

            starPos.anchoredPosition = new Vector2(width * (score / max), 0);


            Requirement req = new Requirement();
            req.needVal = score;
            req.statName = "t_score";
            req.OnComplete += OnStarComplete;
            req.Init();

            starsReq.Add(req);

        }

    }


    void OnStarComplete(Requirement req)
    {

        req.OnComplete -= OnStarComplete;

        GameStatistic.SendVar(StatID.Stars, 1);

        // The star index comes from the stars stat after this completion is sent, so the first
        // star, at stat 1, lights child 0.
        int index = (int)GameStatistic.inst.GetStatValue("t_stars") - 1;

        Transform star = stars.GetChild(index);
        RectTransform starActive = starsActive.GetChild(index) as RectTransform;

        starActive.gameObject.SetActive(true);
        
        FxManager.ShowStar(starActive, star.position);
    }

 

    public void OnDestroy()
    {
        foreach (var req in starsReq)
        {
            req.Release();
        }

    }


    void OnEnable()
    {
        GameStatistic.inst.RegisterCallback("t_score", OnChangeScore);
    }

    void OnDisable()
    {
        GameStatistic.inst.UnregisterCallback("t_score", OnChangeScore);
    }


    void Update()
    {
        // Only the latest score of a frame is animated, and a score of 0 is treated as no change.
        if (curValue != 0)
        {
            effectProc.ClearEffects();
            effectProc.AddEffect(new UISliderFx(slider, 0.2f, curValue));

            curValue = 0;
        }
    }



   


    void OnChangeScore(float value)
    {
        curValue = value;
    }





    


}
