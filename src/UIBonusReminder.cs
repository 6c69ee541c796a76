/*
 * Nudges the player toward power-ups near the end of a level. It acts each frame only when the
 * main panel's animator was found, resizeOn is set, no bonus toggle is on and the level's
 * requirements are not all met. Under 6 moves left turns the move text red and counts down
 * waitTime. When the countdown runs out, one of three bonus animations, picked at random, plays
 * countResize times, and the countdown restarts from its initial value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIBonusReminder : MonoBehaviour
{
    public bool resizeOn;
    bool textChanged;
    public int countResize;

    public float waitTime;
    float waitPeriod;

    Animator animator;

    public List<UIBonus> bonuses;
    public Text moveText;
    void Start()
    {
        if (GameUI.current.MainPanel)
            animator = GameUI.current.MainPanel.GetComponent<Animator>();
        // waitPeriod keeps the configured delay, because the countdown consumes waitTime itself.
        waitPeriod = waitTime;
    }


    void Update()
    {
        Analyze();
    }

    void Analyze()
    {
        if (animator == null) return;
        if (!resizeOn) return;
        if (!CheckToggleBonuses()) return;
        if (Level.current.isCompleteAllReq) return;

        if (Level.current.leftSteps < 6)
        {
            if (!textChanged)
            {
                moveText.color = Color.red;
                textChanged = true;
            }
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                return;
            }

            CoroutineStarter();

            waitTime = waitPeriod;
        }
    }

    void CoroutineStarter()
    {
        // The integer overload excludes the upper bound, so the result is 0, 1 or 2.
        int random = Random.Range(0, 3);

        switch (random)
        {
            case 0:
                string broomAnimation = "ResizeBroomBonus";
                // An animation missing from the controller is skipped until the next countdown
                // ends.
                if (CheckAnimation(broomAnimation))
                    StartCoroutine(Resize(countResize, broomAnimation));
                break;
            case 1:
                string crossAnimation = "ResizeCrossBonus";
                if (CheckAnimation(crossAnimation))
                    StartCoroutine(Resize(countResize, crossAnimation));
                break;
            case 2:
                string delAnimation = "ResizeDelBonus";
                if (CheckAnimation(delAnimation))
                    StartCoroutine(Resize(countResize, delAnimation));
                break;
        }
    }

    IEnumerator Resize(int count, string anim)
    {
        animator.enabled = true;
        animator.Play(anim);

        // The state on layer 0 changes to the played one only at the animator's next update, so
        // its length is read a frame later.
        yield return null;
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);

        // Each run starts the next with one fewer. countResize 3 plays the animation three times,
        // while 0 or 1 plays it once.
        int cnt = count - 1;
        // The animator stays disabled between plays and is enabled again at the start of each.
        animator.enabled = false;
        if (cnt > 0)
        {
            StartCoroutine(Resize(cnt, anim));
        }
    }

    /// <summary>
    /// True only when no listed bonus toggle is on, and also true for an empty list.
    /// </summary>
    bool CheckToggleBonuses()
    {
        bool res = true;
        foreach (var bonus in bonuses)
        {
            if (bonus.toggle.isOn)
                res = false;
        }
        return res;
    }

    bool CheckAnimation(string name)
    {
        bool res = false;
        foreach (var anim in animator.runtimeAnimatorController.animationClips)
        {
            if (anim.name == name)
                res = true;
        }

        return res;
    }
}
