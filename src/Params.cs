using UnityEngine;

/// <summary>
/// Game tuning set in the Inspector.
/// </summary>
public class Params : MonoBehaviour
{
	public static Params inst { get; private set; }

	/// <summary>Steps added when the player buys more moves.</summary>
	public int stepsAddOfBuy = 5;
	/// <summary>Idle seconds before a move is hinted.</summary>
	public float hintTime = 5f;
	/// <summary>Fall acceleration of jewels, units per second squared.</summary>
	public float fallAccel = 50f;

	void Awake()
	{
		inst = this;
	}
}
