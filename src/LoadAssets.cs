using System.Collections;
using UnityEngine;

/// <summary>
/// A map building with a start animation that BuidAnimationManager plays when it is on screen.
/// </summary>
public class LoadAssets : MonoBehaviour
{
	public string animName = "Anim";

	void Start()
	{
		var manager = BuidAnimationManager.instance;
		if (manager && !manager.buildList.Contains(this))
			manager.buildList.Add(this);
	}

	void OnDestroy()
	{
		if (BuidAnimationManager.instance)
			BuidAnimationManager.instance.buildList.Remove(this);
	}

	/// <summary>
	/// Plays the animation and ends when it has run once.
	/// </summary>
	public IEnumerator StartAnimation()
	{
		var animator = GetComponentInChildren<Animator>();
		if (animator == null)
			yield break;
		animator.Play(animName);
		yield return null;
		yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
	}
}
