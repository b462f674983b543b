// Stand-in for UnityEngine.PlayerPrefs: kept in the file that EngineLoop.Reset binds, written on Save and
// when the application quits (see README, stubs/UnityEngine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed partial class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		static string s_path;

		// One line a key: type letter (i, f, s), key and value, each escaped.
		internal static void Bind(string file)
		{
			s_path = file;
			s_values.Clear();
			if (file == null || !File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3)
					continue;
				string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
				if (p[0] == "i")
					s_values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f")
					s_values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else
					s_values[key] = v;
			}
		}

		public static void Save()
		{
			if (s_path == null)
				return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_values)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(s_path, sb.ToString());
		}

		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key, float defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key, string defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }
	}
}
