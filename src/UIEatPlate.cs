/*
 * One food plate. AddEat either shows the food icon at once or first flies a copy of it from the
 * shop item for a second, and the plus sign marks an empty plate. Eat moves the current food into
 * eaten and starts the eat animations. OnComplite then credits eaten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Fx;

public class UIEatPlate : MonoBehaviour
{
    public static UIEatPlate inst;

    public Image icon;
    public GameObject plus;
    public Animator animator;
    public Animator myAnimator;

    public GameObject flyObject;

    private EatManager.EatData eatData;
    // The food being eaten: the plate may be filled again before the animation completes.
    private EatManager.EatData eaten;

	private void Awake ()
	{
	    if (inst == null)
	    {
	        inst = this;
	    }
	}

    public void AddEat(string name)
    {
        if (name != "empty")
        {
            eatData = EatManager.inst.GetItem(name);
            icon.sprite = eatData.icon;
            icon.gameObject.SetActive(true);
            VisibilityPlus();
        }
        else
        {
            icon.gameObject.SetActive(false);
            VisibilityPlus();
        }
    }

    public void AddEat(string name, Transform fromFly)
    {
        if (name != "empty")
        {
            eatData = EatManager.inst.GetItem(name);
            icon.sprite = eatData.icon;
            // Showing the icon is left to Fly, which does it one second later, when the flight is
            // meant to land.
            StartCoroutine(Fly(fromFly));
        }
        else
        {
            icon.gameObject.SetActive(false);
            VisibilityPlus();
        }
    }

    public IEnumerator Fly(Transform fromFly)
    {
        GameObject go = Instantiate(flyObject);
        go.transform.SetParent(gameObject.transform, false);
        // The copy takes the plate icon's position and sprite; FoodFlyTo gets the shop item's
        // transform as the source.
        go.transform.position = icon.transform.position;
        Image myIcon = go.GetComponent<Image>();
        myIcon.sprite = icon.sprite;

        FxManager.FoodFlyTo(go, icon.gameObject, fromFly);
        yield return new WaitForSeconds(1f);
        icon.gameObject.SetActive(true);
        VisibilityPlus();
    }

    public void DeleteEat()
    {
        icon.gameObject.SetActive(false);
        VisibilityPlus();
    }

    public void Eat()
    {
        if (TimeManager.inst.curPointEat < 80f && myAnimator != null)
        {
            // If Eat runs again before OnComplite, eatData is already null, so eaten keeps the
            // food from the first call.
            eaten = eatData ?? eaten;
            eatData = null;
            myAnimator.Play("Eat");
            if (animator != null)
                animator.Play("Eats");
        }
    }

    public void Refuse()
    {
        animator.Play("Refuse");
    }

    public void VisibilityPlus()
    {
        // The plus sign shows exactly when the icon is hidden.
        if (icon.gameObject.activeSelf)
        {
            plus.SetActive(false);
        }
        else
        {
            plus.SetActive(true);
        }
    }

    /// <summary>
    /// Credits the food that was on the plate when Eat started; food bought meanwhile stays shown.
    /// </summary>
    public void OnComplite()
    {
        // A purchase during the animation sets eatData again; that is how the new food is told
        // apart from the eaten one.
        if (eatData == null)
            DeleteEat();
        TimeManager.inst.AddEat(eaten.satiety, eaten.experience, DateTime.Now);
        GameStatistic.SendVar(StatID.Lunch, 1);
    }
}
