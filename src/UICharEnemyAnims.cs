/*
 * Turns progress on the level's requirements into hits on an enemy portrait. Start subscribes to
 * each requirement's OnChange and OnDestroy unsubscribes. Every change plays a damage effect at
 * once. When an Animator is present, a hit animation follows after 0.5 s, and once all
 * requirements are done a kill follows after a further 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharEnemyAnims : MonoBehaviour
{
    public Animator hartAnimator;
    
    private Animator animator;
    private Level level;
    public Slider hpSlider;

	private void Awake ()
	{
	    animator = GetComponent<Animator>();
	}
    private void Start()
    {
        level = Level.current;
        foreach (var req in level.requirements)
        {
            req.OnChange += OnMatchElems;
        }

        hpSlider.value = 1f;
    }

    private void OnDestroy()
    {
        if (level != null)
        {
            foreach (var req in level.requirements)
            {
                req.OnChange -= OnMatchElems;
            }
        }
    }

    private void OnMatchElems(Requirement req)
    {
        if (animator != null)
        {
            Invoke("OnDamage", 0.5f);
        }
        Fx.FxManager.Damage();
    }

    private void OnDamage()
    {
        hartAnimator.Play("trigger");
        // Health mirrors what is left: at percentComplete 0.25 the bar shows 1 - 0.25 = 0.75.
        hpSlider.value = 1f - level.percentComplete;
        animator.Play("damage");
        if (level.isCompleteAllReq)
        {
            Invoke("OnKill", 0.5f);
        }
    }

    private void OnKill()
    {
        hpSlider.gameObject.SetActive(false);
        animator.Play("kill");
    }
}
