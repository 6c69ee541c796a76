/*
 * Clickable lamb or wolf for the sleep minigame. A click changes the sleep value through
 * TimeManager, and each object removes itself after 4 seconds if nobody clicks it.
 */
using System;
using System.Collections;
using UnityEngine;

public class LambController : MonoBehaviour
{
    public Animator animator;

    void Start()
    {
        // A random downward offset of up to 1 unit and a random playback speed make spawned
        // animals differ.
        transform.position = transform.position + new Vector3(0f, UnityEngine.Random.Range(-1f, 0f), 0f);
        animator.speed = UnityEngine.Random.Range(0.5f, 0.8f);
        StartCoroutine(Destroy());
    }

    public void LambClick()
    {
        // Above 95 sleep points the click goes to the sleep panel's switch instead, and the lamb
        // stays.
        if (TimeManager.inst.curPointSleep > 95f)
        {
            UIMap.current.sleepPanel.ClickSwitch();
        }
        else
        {
            GameStatistic.SendVar(StatID.GoodDream, 1);
            TimeManager.inst.AddSleep(10f, DateTime.Now);
            // Qualified so that it calls Unity's Destroy and not this class's coroutine named
            // Destroy.
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    public void WolfClick()
    {
        TimeManager.inst.AddSleep(-10f, DateTime.Now);
        UnityEngine.Object.Destroy(gameObject);
    }

    public IEnumerator Destroy()
    {
        yield return new WaitForSeconds(4f);
        UnityEngine.Object.Destroy(gameObject);
    }
}
