/*
 * Deactivates its GameObject, or disables its Animator if one is attached; neither private method
 * is called inside this class.
 */
using UnityEngine;

public class CompleteFxOff : MonoBehaviour
{
    private void OffThis()
    {
        gameObject.SetActive(false);
    }
 
    private void OffAnimator()
    {
        Animator animator = GetComponent<Animator>();
        if(animator != null)
        {
            animator.enabled = false;
        }
    }
}
