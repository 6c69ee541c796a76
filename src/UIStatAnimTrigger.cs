/*
 * Plays the animator's trigger state whenever the named statistic reports a change, whatever the
 * value; the callback is registered from Start until destroy.
 */
using UnityEngine;

public class UIStatAnimTrigger : MonoBehaviour 
{
    Animator animator;

    public string statName;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        GameStatistic.inst.RegisterCallback(statName, RefreshLabel);
    }

    public void OnDestroy()
    {
        GameStatistic.inst.UnregisterCallback(statName, RefreshLabel);
    }


    void RefreshLabel(float value)
    {
        animator.Play("trigger");
    }


}
