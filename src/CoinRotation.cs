/*
 * Spins the object about its Y axis, easing speed from startSpeed to endSpeed over duration
 * seconds, then holding endSpeed because Lerp clamps its factor.
 */
using UnityEngine;

public class CoinRotation : MonoBehaviour
{
	public float startSpeed = 500;
	public float endSpeed = 100;
	public float duration = 1;
	float passedTime;

	void Update () 
	{
		transform.Rotate(0, Mathf.Lerp(startSpeed, endSpeed, passedTime / duration) * Time.deltaTime, 0);
		passedTime += Time.deltaTime;
	}
}
