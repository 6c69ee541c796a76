using UnityEngine;

/// <summary>
/// Game scene root; its Assets hold the goal sprites and effect prefabs.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController inst { get; private set; }
	public static Assets assets { get; private set; }

	void Awake()
	{
		inst = this;
		assets = GetComponent<Assets>();
	}
}
