using UnityEngine;

/// <summary>
/// Prefabs and sprites looked up by asset name, from Inspector lists.
/// </summary>
public class Assets : MonoBehaviour
{
	public GameObject[] prefabs;
	public Sprite[] sprites;

	/// <summary>
	/// Null if no prefab has that name.
	/// </summary>
	public GameObject GetPrefab(string name)
	{
		return Find(prefabs, name);
	}

	/// <summary>
	/// Null if no sprite has that name.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		return Find(sprites, name);
	}

	static T Find<T>(T[] items, string name) where T : Object
	{
		if (items != null)
		{
			foreach (var item in items)
			{
				if (item != null && item.name == name)
					return item;
			}
		}
		return null;
	}
}
