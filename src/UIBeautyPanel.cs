/*
 * Shows progress toward the next beauty level as a slider ranging from the previous level's points
 * to the next level's. After each successful purchase, Refresh compares the points with the last
 * value it saw. On a gain it shows the gain as text, plays the panel animation and animates the
 * slider; otherwise it just reloads the range.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBeautyPanel : MonoBehaviour 
{
    public Slider slider;

    public Text fxText;
    public Text levelText;

    Fx.EffectProc effectProc;
	// Use this for initialization
	void Start () 
	{
        Init();
        fxText.gameObject.SetActive(false);
        effectProc = Fx.FxManager.GetEffectProc(gameObject);

        GameEvents.OnBuySuccess.AddListener(Refresh);
	}

    void OnDestroy()
    {
        GameEvents.OnBuySuccess.RemoveListener(Refresh);
    }

    void Init()
    {
        slider.maxValue = BeautyController.inst.pointsNextLevel;
        slider.minValue = BeautyController.inst.pointsPrevLevel;

        slider.value = prevValue = BeautyController.inst.beautyPoints;

        levelText.text = BeautyController.inst.beautyLevel.ToString();
    }
    float prevValue;
    void Refresh()
    {
        float value = BeautyController.inst.beautyPoints;
        if (value != prevValue)
        {
            // Going from 40 points to 55, the label reads "+15".
            fxText.text = "+" + (value - prevValue).ToString();
            fxText.gameObject.SetActive(false);
            fxText.gameObject.SetActive(true);
            GetComponent<Animator>().Play("Anim");

            prevValue = value;

            effectProc.DoneEffects();
            // The first effect's onComplete calls Init, which reloads the level range and value
            // from the controller.
            effectProc.AddEffect(new Fx.UISliderFx(slider, 1.5f, value) { transitionFunction = Fx.Transitions.easeIn, onComplete = Init });
            // When the new points reach or pass the old top of the range, two more effects sweep
            // the slider back to the minimum and up again.
            if (value >= slider.maxValue)
            {
                effectProc.AddEffect(new Fx.UISliderFx(slider, 0.5f, slider.minValue));
                effectProc.AddEffect(new Fx.UISliderFx(slider, 1.5f, value) { transitionFunction = Fx.Transitions.easeIn });
            }
        }
        else
        {
            Init();
        }
    }
}
