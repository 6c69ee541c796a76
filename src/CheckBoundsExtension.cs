using UnityEngine;

public static class CheckBoundsExtension
{
	/// <summary>
	/// True when the object's position is on the main camera's screen.
	/// </summary>
	public static bool CheckBounds(this GameObject go)
	{
		var cam = Camera.main;
		if (cam == null)
			return false;
		Vector2 p = RectTransformUtility.WorldToScreenPoint(cam, go.transform.position);
		return p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height;
	}
}
