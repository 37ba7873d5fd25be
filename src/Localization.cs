using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Texts by key from Resources/Localization (csv): a key column, then one column per language named
/// in the header, English first. English fills in for an unknown language or an empty cell; an
/// unknown key comes back as it is.
/// </summary>
public static class Localization
{
	public static string language = "English";

	static Dictionary<string, string[]> texts;
	static List<string> languages;

	public static string Get(string key)
	{
		if (texts == null)
			Load();

		string[] row;
		if (string.IsNullOrEmpty(key) || !texts.TryGetValue(key, out row))
			return key;

		int column = languages.IndexOf(language);
		if (column < 1 || column >= row.Length || row[column] == string.Empty)
			column = 1;

		return column < row.Length ? row[column] : key;
	}

	static void Load()
	{
		texts = new Dictionary<string, string[]>();
		languages = new List<string>();

		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null)
			return;

		List<string[]> rows = ReadCsv(asset.text);
		if (rows.Count == 0)
			return;

		// The header names the languages: key, English, ...
		languages.AddRange(rows[0]);
		for (int i = 1; i < rows.Count; i++)
		{
			if (rows[i].Length > 0 && rows[i][0] != string.Empty)
				texts[rows[i][0]] = rows[i];
		}
	}

	/// <summary>
	/// Splits csv text into rows of fields; a quoted field may hold commas, line breaks and "" for a
	/// quote. Empty lines are skipped.
	/// </summary>
	static List<string[]> ReadCsv(string text)
	{
		List<string[]> rows = new List<string[]>();
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;

		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else if (c == '"')
					quoted = false;
				else
					field.Append(c);
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				EndRow(rows, fields, field);
			}
			else
				field.Append(c);
		}
		EndRow(rows, fields, field);

		return rows;
	}

	static void EndRow(List<string[]> rows, List<string> fields, StringBuilder field)
	{
		fields.Add(field.ToString());
		field.Length = 0;
		if (fields.Count > 1 || fields[0] != string.Empty)
			rows.Add(fields.ToArray());
		fields.Clear();
	}
}
