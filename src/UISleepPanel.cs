/*
 * Toggles a sleep state with animation. ClickSwitch starts OnNight or OnSun; each plays an
 * animation, blocks input for 1.5 seconds, then sets the flag and calls Night or Sun to switch the
 * scenery and start or stop sleeping. Showing the panel restores the scenery for the current
 * state, and closing while asleep wakes first.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class UISleepPanel : UIBasePanel
{
    public Animator nornemexAnimator;

    public GameObject shadow;

    public GameObject night;

    public GameObject sun;

    public GameObject btnSleep;



    bool isSleep;
    bool isAnimation;

    protected override void OnShow()
    {
        base.OnShow();

        if(isSleep)
            Night();
        else
            {
                btnSleep.SetActive(true);
                Sun();
            }
    }

    IEnumerator OnSun()
    {
        LambStart.inst.StopSleep();

    	isAnimation = true;

    	nornemexAnimator.Play("OutSleep");
    	
    	yield return new WaitForSeconds(1.5f);

    	isAnimation = false;
    	isSleep = false;
    	Sun();
    }

    IEnumerator OnNight()
    {
    	isAnimation = true;

    	nornemexAnimator.Play("InSleep");

    	yield return new WaitForSeconds(1.5f);
    	
    	isAnimation = false;
    	isSleep = true;
    	Night();

    }

    public void Sun()
    {
    	sun.SetActive(true);
    	night.SetActive(false);
    	shadow.SetActive(false);
    }

    public void Night()
    {
    	sun.SetActive(false);
    	night.SetActive(true);
    	shadow.SetActive(true);
    	nornemexAnimator.Play("SleepProcess");
        LambStart.inst.StartSleep();
    }

    public void ClickSwitch()
    {
    	if(!isAnimation)
    		if(isSleep) 
            {
                btnSleep.SetActive(true);
                StartCoroutine(OnSun());
            }
    		else
            {
                // Sleep is offered only while the sleep points are under 80, and it costs 80
                // money. At 80 points or more the refuse animation plays instead.
                if(TimeManager.inst.curPointSleep < 80)
                {

                    if (GameSave.inst.TrySpendMoney(80))
                    {
                        btnSleep.SetActive(false);
                        StartCoroutine(OnNight());
                    }
                    else
                    {
                        // When the payment fails nothing is spent or changed, and only the
                        // no-money panel opens.
                        UIMap.current.noMoneyPanel.Show();
                    }

                }
                else
                {
                    nornemexAnimator.Play("Refuse");
                }

            }
    }

    public void ClickClose()
    {
        if(isSleep)
            StartCoroutine(HidePanel());
            else
        		Hide();
    }

    IEnumerator HidePanel()
    {
        // Waits for the full wake-up sequence, then half a second more, before hiding.
        yield return OnSun();
        yield return new WaitForSeconds(0.5f);
        Hide();
    }

}
