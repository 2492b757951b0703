using System;
using System.Collections.Generic;
using System.IO;

namespace XInputMod
{
	/// <summary>
	/// The controller config file, XInput_Config.ini under Documents\My Games\Terraria\ModPacks. Every Set writes the
	/// file at once; nothing is kept in memory between calls.
	/// </summary>
	public static partial class XInputConfig
	{
		public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), "My Games", "Terraria", "ModPacks", "XInput_Config.ini");

		public static Lib_IniFile GetIni()
		{
			return new Lib_IniFile(FilePath);
		}

		public static string GetString(string section, string key, string defaultValue)
		{
			return GetIni().GetString(section, key, defaultValue);
		}

		public static void Set(string section, string key, string value)
		{
			GetIni().Set(section, key, value);
		}
	}

	/// <summary>
	/// An INI file of [Section] headers and key=value lines. Only the path is kept: each call reads the file as it is
	/// now, and Set writes it back with the one line added or changed in place.
	/// </summary>
	public class Lib_IniFile
	{
		public readonly string Path;

		public Lib_IniFile(string path)
		{
			Path = path;
		}

		private List<string> ReadLines()
		{
			return File.Exists(Path) ? new List<string>(File.ReadAllLines(Path)) : new List<string>();
		}

		private static string SectionOf(string line)
		{
			string t = line.Trim();
			return t.StartsWith("[") && t.EndsWith("]") ? t.Substring(1, t.Length - 2).Trim() : null;
		}

		private static bool Is(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		// Calls back with the index, key and value of each key=value line of the section, in file order.
		private static void EachKey(List<string> lines, string section, Action<int, string, string> action)
		{
			bool inside = false;
			for (int i = 0; i < lines.Count; i++)
			{
				string name = SectionOf(lines[i]);
				if (name != null)
				{
					inside = Is(name, section);
					continue;
				}
				int eq = lines[i].IndexOf('=');
				if (inside && eq > 0 && !lines[i].TrimStart().StartsWith(";"))
				{
					action(i, lines[i].Substring(0, eq).Trim(), lines[i].Substring(eq + 1).Trim());
				}
			}
		}

		public string[] GetKeyNames(string section)
		{
			List<string> keys = new List<string>();
			EachKey(ReadLines(), section, (i, key, value) => keys.Add(key));
			return keys.ToArray();
		}

		public string GetString(string section, string key, string defaultValue)
		{
			string found = null;
			EachKey(ReadLines(), section, (i, k, value) => { if (found == null && Is(k, key)) found = value; });
			return string.IsNullOrEmpty(found) ? defaultValue : found;
		}

		public void Set(string section, string key, string value)
		{
			List<string> lines = ReadLines();
			int at = -1;
			EachKey(lines, section, (i, k, v) => { if (at < 0 && Is(k, key)) at = i; });
			if (at >= 0)
			{
				lines[at] = lines[at].Substring(0, lines[at].IndexOf('=')).TrimEnd() + "=" + value;
			}
			else
			{
				int header = lines.FindIndex(l => Is(SectionOf(l), section));
				if (header < 0)
				{
					lines.Add("[" + section + "]");
					lines.Add(key + "=" + value);
				}
				else
				{
					// After the section's last key line, or right under its header.
					int last = header;
					EachKey(lines, section, (i, k, v) => { if (i > header) last = Math.Max(last, i); });
					lines.Insert(last + 1, key + "=" + value);
				}
			}
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
			File.WriteAllLines(Path, lines);
		}
	}
}
