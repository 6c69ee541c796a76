using UnityEngine;

/// <summary>
/// Makes and removes board pieces. Every spawn gets the "Reset" message, which sets a tile's
/// hit points and clears a jewel's state.
/// </summary>
public class Spawner : MonoBehaviour
{
	public static Spawner inst { get; private set; }

	public Assets assets;

	void Awake()
	{
		inst = this;
		if (assets == null)
			assets = GetComponent<Assets>();
	}

	/// <summary>
	/// Null if the prefab name is unknown.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Transform parent)
	{
		var prefab = inst.assets.GetPrefab(prefabName);
		if (prefab == null)
		{
			Debug.LogWarning("Spawner: no prefab " + prefabName);
			return null;
		}
		return Instantiate(prefab, parent);
	}

	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		var go = Object.Instantiate(prefab, parent, false);
		go.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		return go;
	}

	public static void Destroy(GameObject go)
	{
		Object.Destroy(go);
	}
}
