using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The renderer's stand-in: the screen as lines of text — the scene loaded, each panel shown or
/// hidden, each text set on an active object (its path: text), each active slider's value and
/// input's text, each world object a touch reaches, and in a level or the editor the board as a
/// grid of jewel types.
/// </summary>
public static class ScreenText
{
	/// <summary>
	/// The screen now, one line a thing shown; the board's grid is one entry.
	/// </summary>
	public static List<string> Lines()
	{
		var lines = new List<string> { "scene " + SceneManager.GetActiveScene().name };
		var objects = StandIn.AllObjects.ToList();
		foreach (var go in objects)
			foreach (var panel in go.GetComponents<UIBasePanel>())
				lines.Add("panel " + Path(go) + ": " + (panel.visible && go.activeInHierarchy ? "shown" : "hidden"));
		foreach (var go in objects)
		{
			if (!go.activeInHierarchy)
				continue;
			foreach (var text in go.GetComponents<Text>())
				if (text.enabled && !string.IsNullOrEmpty(text.text))
					lines.Add("text " + Path(go) + ": " + text.text);
			foreach (var slider in go.GetComponents<Slider>())
				lines.Add("slider " + Path(go) + ": " + slider.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			foreach (var input in go.GetComponents<InputField>())
				if (!string.IsNullOrEmpty(input.text))
					lines.Add("input " + Path(go) + ": " + input.text);
			var collider = go.GetComponent<Collider2D>();
			if (collider != null && collider.enabled)
				lines.Add("object " + Path(go) + ": touchable");
		}
		var board = Board();
		if (board != null)
			lines.Add(board);
		return lines;
	}

	/// <summary>
	/// The board's jewels by cell: a row a line (row 0 at the top), its type 0-f, then the first
	/// letter of its bonus; "." for a cell without a jewel.
	/// </summary>
	public static string Board()
	{
		var gf = Object.FindObjectOfType<GameField>();
		if (gf == null || SceneManager.GetActiveScene().name == "Preloader" || gf.jewels == null)
			return null;
		var sb = new StringBuilder("board");
		for (int j = 0; j < gf.field.cols; j++)
		{
			sb.Append("\n ");
			for (int i = 0; i < gf.field.rows; i++)
			{
				var jewel = gf.jewels[gf.field.IndexToItr(new Match3.Index(i, j))];
				sb.Append(' ');
				if (jewel == null)
					sb.Append(". ");
				else
					sb.Append(jewel.type.ToString("x")).Append(jewel.isBonus ? jewel.bonusType.ToString()[0] : ' ');
			}
		}
		return sb.ToString();
	}

	static string Path(GameObject go)
	{
		var path = go.name;
		for (var t = go.transform.parent; t != null; t = t.parent)
			path = t.name + "/" + path;
		return path;
	}

	/// <summary>
	/// The lines of now that were not on the screen before, and "gone" for those no longer there
	/// (a panel or text by its path); all of now in another scene.
	/// </summary>
	public static List<string> Changes(List<string> before, List<string> now)
	{
		if (before.Count == 0 || before[0] != now[0])
			return now;
		var changed = now.Where(l => !before.Contains(l)).ToList();
		foreach (var line in before)
		{
			if (now.Contains(line))
				continue;
			var key = line.StartsWith("board") ? "board" : line.Substring(0, line.IndexOf(": ") + 1);
			if (key.Length > 0 && !now.Any(l => l.StartsWith(key)))
				changed.Add("gone " + key.TrimEnd(':'));
		}
		return changed;
	}
}
