using UnityEngine;

/// <summary>
/// Map-scene sprites (icons, crowns) by name, from an Inspector list.
/// </summary>
public class SpriteCollection : MonoBehaviour
{
	public static SpriteCollection inst { get; private set; }

	public Sprite[] sprites;

	void Awake()
	{
		inst = this;
	}

	/// <summary>
	/// Null if no sprite has that name.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		foreach (var sprite in sprites)
		{
			if (sprite != null && sprite.name == name)
				return sprite;
		}
		return null;
	}
}
