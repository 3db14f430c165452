// Stand-in for the Anti-Cheat toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt holds a plain
// int, and ObscuredPrefs keeps its values in a plain "key=value" file in the working directory.
using System.Collections.Generic;
using System.IO;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int value;

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt { value = value };
		}

		public static implicit operator int(ObscuredInt obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	public static class ObscuredPrefs
	{
		static string filePath = "prefs.txt";
		static Dictionary<string, int> values;

		// Where the values are kept; setting it reads them again from that file at the next use.
		public static string FilePath
		{
			get { return filePath; }
			set { filePath = value; values = null; }
		}

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(filePath))
						foreach (string line in File.ReadAllLines(filePath))
						{
							string[] pair = line.Split('=');
							values[pair[0]] = int.Parse(pair[1]);
						}
				}
				return values;
			}
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key)
		{
			return Values.TryGetValue(key, out int value) ? value : 0;
		}

		public static void SetBool(string key, bool value)
		{
			SetInt(key, value ? 1 : 0);
		}

		public static bool GetBool(string key)
		{
			return GetInt(key) != 0;
		}

		public static void Save()
		{
			var lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in Values)
				lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(filePath, lines);
		}
	}
}
