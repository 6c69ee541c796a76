/*
 * Plays idle animations at random intervals of 5 to 10 seconds, and a funny animation whenever the
 * matched-elements statistic reports. isFunny blocks both kinds until delayCompleteFunny seconds
 * after a funny animation starts.
 */
using UnityEngine;

public class UICharAnims : MonoBehaviour {
    Animator animator;

    bool isFunny = false;
    public float delayCompleteFunny = 2f;

	// Use this for initialization
	void Start () {
        animator = GetComponent<Animator>();


        Invoke("PlayIdle", Random.Range(5f, 10f));
	}

    void PlayIdle()
    {
        // The next call is scheduled before the check, so the idle loop keeps going while a funny
        // animation blocks it.
        Invoke("PlayIdle", Random.Range(5f, 10f));

        if(!isFunny && animator != null)
        {
            // Integer Random.Range(0, 1) always yields 0, so the trigger set is "idle0".
            animator.SetTrigger("idle" + Random.Range(0, 1));
        }
    }

    void OnEnable()
    {
        GameStatistic.inst.RegisterCallback("t_matchElems", OnMatchElems);
    }

    void OnDisable()
    {
        GameStatistic.inst.UnregisterCallback("t_matchElems", OnMatchElems);
    }

    void OnMatchElems(float value)
    {
        if(!isFunny && animator != null)
        {
            isFunny = true;
            // The integer range 0 to 2 gives either "funny0" or "funny1".
            animator.SetTrigger("funny" + Random.Range(0, 2));

            Invoke("OnCompleteFunny", delayCompleteFunny);
        }
    }

    void OnCompleteFunny()
    {
        isFunny = false;
    }
}
