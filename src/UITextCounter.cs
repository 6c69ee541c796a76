/*
 * Label that counts up to a statistic. OnEnable registers for changes and the callback stores the
 * value. Update then replaces any running effect with a bouncing count up to that value over
 * timeFx seconds.
 */
using UnityEngine;
using UnityEngine.UI;


using Fx;

using static Fx.Transitions;



public class UITextCounter : MonoBehaviour 
{


	Text label; 

    public string statName;

    int curValue = 0;

    EffectProc effects;

    public float timeFx = 0.2f;


    public bool playOnStart;




	void Awake () 
    {
        if (label == null)
        {
            label = GetComponent<Text>();
        }

        effects = GetComponent<EffectProc>();
        if (effects == null)
            effects = gameObject.AddComponent<EffectProc>();
	}




    void Start()
    {
        // With playOnStart the label starts at 0 and animates to the current value; otherwise the
        // value is written directly.
        if (playOnStart)
        {
            label.text = "0";
            RefreshLabel(GameStatistic.inst.GetStatValue(statName));
        }
        else
            label.text = GameStatistic.inst.GetStatValue(statName).ToString();

    }


    void OnDisable()
    {
        GameStatistic.inst.UnregisterCallback(statName, RefreshLabel);
    }


    void OnEnable()
    {
		GameStatistic.inst.RegisterCallback(statName, RefreshLabel);
    }


    void Update()
    {
        // Values of 0 or below never animate, and any fraction is dropped by the int cast.
        if (curValue > 0)
        {
            effects.ClearEffects();

            var eff = new UICounterFx(label, timeFx, curValue);
            eff.transitionFunction = Bounce.easeOut;
            
            effects.AddEffect(eff);

            curValue = 0;
        }

    }

	void RefreshLabel(float value)
	{
        curValue = (int)value;
            
	}

}
