// Stand-in for the I2 Localization plugin's LocalizationManager (headless): the terms come from the
// CSV file StandIn.ResourcesFolder/I2Languages.csv, a column per language under the header
// "Key,<Language1>,<Language2>,...". Fields may be double-quoted ("" inside quotes is a quote).
// The file is read again when its path or its write time changes, and after StandIn.Reset
// (the language is then the first again).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static string s_File;
		static DateTime s_FileTime;
		static List<string> s_Languages = new List<string>();
		static Dictionary<string, List<string>> s_Terms = new Dictionary<string, List<string>>();
		static string s_Current;

		static LocalizationManager()
		{
			StandIn.OnReset.Add(() => { s_File = s_Current = null; OnLocalizeEvent = null; });
		}

		// Raised when the language changes: each enabled Localize shows its term again.
		public static event Action OnLocalizeEvent;

		// The first language by default; an unknown language is ignored.
		public static string CurrentLanguage
		{
			get
			{
				Load();
				return s_Current;
			}
			set
			{
				Load();
				if (!s_Languages.Contains(value) || value == s_Current)
					return;
				s_Current = value;
				if (OnLocalizeEvent != null)
					OnLocalizeEvent();
			}
		}

		public static bool HasLanguage(string language)
		{
			Load();
			return s_Languages.Contains(language);
		}

		public static List<string> GetAllLanguages()
		{
			Load();
			return new List<string>(s_Languages);
		}

		// False when the term is unknown or empty in the current language.
		public static bool TryGetTermTranslation(string term, out string translation)
		{
			Load();
			translation = null;
			List<string> row;
			int column = s_Languages.IndexOf(s_Current);
			if (term == null || column < 0 || !s_Terms.TryGetValue(term, out row) || column >= row.Count || row[column].Length == 0)
				return false;
			translation = row[column];
			return true;
		}

		// Null when the term is unknown.
		public static string GetTermTranslation(string term)
		{
			string translation;
			TryGetTermTranslation(term, out translation);
			return translation;
		}

		static void Load()
		{
			string file = Path.Combine(StandIn.ResourcesFolder ?? string.Empty, "I2Languages.csv");
			DateTime time = File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
			if (file == s_File && time == s_FileTime)
				return;
			s_File = file;
			s_FileTime = time;
			s_Languages = new List<string>();
			s_Terms = new Dictionary<string, List<string>>();
			if (File.Exists(file))
			{
				List<List<string>> rows = ReadCsv(File.ReadAllText(file));
				if (rows.Count > 0)
				{
					s_Languages = rows[0].GetRange(1, rows[0].Count - 1);
					for (int i = 1; i < rows.Count; i++)
						if (rows[i][0].Length > 0)
							s_Terms[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1);
				}
			}
			if (!s_Languages.Contains(s_Current))
				s_Current = s_Languages.Count > 0 ? s_Languages[0] : null;
		}

		// Rows of fields; a quoted field may hold commas, quotes ("") and line breaks. Blank lines are skipped.
		static List<List<string>> ReadCsv(string text)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"')
						field.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"')
						field.Append(text[++i]);
					else
						quoted = false;
				}
				else if (c == '"')
				{
					quoted = true;
					any = true;
				}
				else if (c == ',')
				{
					row.Add(field.ToString());
					field.Clear();
					any = true;
				}
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						i++;
					if (any || field.Length > 0)
					{
						row.Add(field.ToString());
						rows.Add(row);
					}
					row = new List<string>();
					field.Clear();
					any = false;
				}
				else
					field.Append(c);
			}
			if (any || field.Length > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}
}
