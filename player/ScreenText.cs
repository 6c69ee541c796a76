using System.Collections.Generic;
using System.Linq;
using System.Text;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The renderer's stand-in: the screen as lines of text — the scene loaded, each panel shown or
/// hidden, each text set on an active object (its path: text), each active slider's value and
/// input's text, each world object a touch reaches, the current level's marker on the map, and
/// in a level or the editor the board as a grid of jewel types and one of obstacles; and the
/// clips that start playing.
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
			var collider3D = go.GetComponent<Collider>();
			if (collider != null && collider.enabled || collider3D != null && collider3D.enabled && !collider3D.isTrigger)
				lines.Add("object " + Path(go) + ": touchable");
			var marker = go.GetComponent<UIMapLevel>();
			if (marker != null && marker.enabledLevel)
				lines.Add("marker " + Path(go) + ": current");
		}
		var board = Board();
		if (board != null)
			lines.Add(board);
		return lines;
	}

	// A letter a bonus kind, by Jewel.BonusType (None first).
	const string bonusMarks = " HVXBCDESPWTZ";

	// The obstacles a cell holds, the top one first, as their CellFlag layers, and their letters.
	static readonly CellFlag[][] obstacles = { new[] { CellFlag.Lock, CellFlag.Lock2 }, new[] { CellFlag.Freeze },
		new[] { CellFlag.Stone }, new[] { CellFlag.Brick, CellFlag.Brick2, CellFlag.Brick3 }, new[] { CellFlag.Gift, CellFlag.Gift2 },
		new[] { CellFlag.Syrup }, new[] { CellFlag.Pizza }, new[] { CellFlag.MoreStep }, new[] { CellFlag.Nut },
		new[] { CellFlag.Backing, CellFlag.Backing2, CellFlag.Backing3 } };
	const string obstacleMarks = "lisbgypmnu";

	/// <summary>
	/// The board's jewels by cell: a row a line (row 0 at the top), its type 0-f, then the letter
	/// of its bonus; "." for a cell without a jewel. Then the obstacles: the letter of the cell's
	/// top obstacle and its layers when more than one; "." for none.
	/// </summary>
	public static string Board()
	{
		var gf = Object.FindObjectOfType<GameField>();
		if (gf == null || SceneManager.GetActiveScene().name == "Preloader" || gf.jewels == null)
			return null;
		var sb = new StringBuilder("board");
		Grid(sb, gf, itr => gf.jewels[itr] == null ? ". " : gf.jewels[itr].type.ToString("x") + bonusMarks[(int)gf.jewels[itr].bonusType]);
		sb.Append("\nobstacles");
		Grid(sb, gf, itr => {
			for (int k = 0; k < obstacles.Length; k++)
			{
				int layers = obstacles[k].Count(flag => gf.field.IsState(itr, flag));
				if (layers > 0)
					return obstacleMarks[k] + (layers > 1 ? layers.ToString() : " ");
			}
			return ". ";
		});
		return sb.ToString();
	}

	static void Grid(StringBuilder sb, GameField gf, System.Func<int, string> cell)
	{
		for (int j = 0; j < gf.field.cols; j++)
		{
			sb.Append("\n ");
			for (int i = 0; i < gf.field.rows; i++)
				sb.Append(' ').Append(cell(gf.field.IndexToItr(new Match3.Index(i, j))));
		}
	}

	/// <summary>
	/// A line for each clip an AudioSource started playing since the last call (its source: clip), once.
	/// </summary>
	public static List<string> Sounds()
	{
		var lines = StandIn.Played.Select(p => "sound " + Path(p.Key.gameObject) + ": " + p.Value.name).Distinct().ToList();
		StandIn.Played.Clear();
		return lines;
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
