/*
 * Each frame copies target's local position onto this object's local position.
 */
using UnityEngine;

public class CopyPosition : MonoBehaviour
{
	public Transform target;

	void Update()
	{
		transform.localPosition = target.localPosition;
	}
}
