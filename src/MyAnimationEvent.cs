/*
 * Handlers for animation events: PlateIsServed plays Eats on a separate animator and PlayFruitEat
 * plays FruitEat on thisAnimator. Each is skipped when its animator is unassigned.
 */
using UnityEngine;

public class MyAnimationEvent : MonoBehaviour
{
    public static MyAnimationEvent inst;
    public Animator animator;
    public Animator thisAnimator;

    public void PlateIsServed()
    {
        if(animator != null)
           animator.Play("Eats");
    }

    public void PlayFruitEat()
    {
        if (thisAnimator != null)
            thisAnimator.Play("FruitEat");
    }

    void Awake()
    {
        if (inst == null)
            inst = this;
    }
}
