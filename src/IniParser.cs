using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the game's language file, an INI text in Resources: [Section] lines and KEY=value lines;
/// blank lines and ';' comments are skipped. A value is everything after the first '='.
/// </summary>
public class IniParser
{
	private Dictionary<string, List<KeyValuePair<string, string>>> sections = new Dictionary<string, List<KeyValuePair<string, string>>>();

	public IniParser()
	{
		TextAsset asset = Resources.Load<TextAsset>("Languages");
		List<KeyValuePair<string, string>> current = null;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			string trimmed = line.Trim();
			if (trimmed.Length == 0 || trimmed.StartsWith(";"))
			{
				continue;
			}
			if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
			{
				current = new List<KeyValuePair<string, string>>();
				sections[trimmed.Substring(1, trimmed.Length - 2)] = current;
			}
			else if (current != null && line.IndexOf('=') > 0)
			{
				int eq = line.IndexOf('=');
				current.Add(new KeyValuePair<string, string>(line.Substring(0, eq).Trim(), line.Substring(eq + 1)));
			}
		}
	}

	/// <summary>The keys of a section in file order; empty for a missing section.</summary>
	public string[] EnumSection(string section)
	{
		List<string> keys = new List<string>();
		if (sections.ContainsKey(section))
		{
			foreach (KeyValuePair<string, string> pair in sections[section])
			{
				keys.Add(pair.Key);
			}
		}
		return keys.ToArray();
	}

	public string GetSetting(string section, string key)
	{
		if (sections.ContainsKey(section))
		{
			foreach (KeyValuePair<string, string> pair in sections[section])
			{
				if (pair.Key == key)
				{
					return pair.Value;
				}
			}
		}
		return null;
	}
}
