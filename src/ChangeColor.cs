using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tints the trail of a goal piece flying to the HUD; set right after the piece is made.
/// </summary>
public class ChangeColor : MonoBehaviour
{
	TrailColor _trailColor;

	public TrailColor trailColor
	{
		get { return _trailColor; }
		set
		{
			_trailColor = value;
			Color c = ToColor(value);
			foreach (var g in GetComponentsInChildren<Graphic>())
				g.color = c;
			foreach (var s in GetComponentsInChildren<SpriteRenderer>())
				s.color = c;
		}
	}

	static Color ToColor(TrailColor trail)
	{
		switch (trail)
		{
			case TrailColor.Blue: return new Color(0.2f, 0.5f, 1f);
			case TrailColor.Green: return new Color(0.3f, 0.85f, 0.2f);
			case TrailColor.Red: return new Color(1f, 0.2f, 0.2f);
			case TrailColor.Violet: return new Color(0.6f, 0.25f, 0.9f);
			case TrailColor.Gold: return new Color(1f, 0.8f, 0.2f);
			case TrailColor.Chocolate: return new Color(0.45f, 0.25f, 0.1f);
			default: return new Color(1f, 0.55f, 0f);
		}
	}
}
