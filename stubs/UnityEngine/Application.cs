// Stand-in for Unity's Application and PlayerPrefs: LoadLevel builds the next scene at the end of the
// frame, OpenURL prints the address (the device's part), PlayerPrefs are kept in a file in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		// The setting HOKM_DATA_PATH names the folder; by default it is under the user's home.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("HOKM_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "hokm");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				return values;
			}
		}

		internal static void Forget() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }

		public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement value;
			return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement value;
			return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}
}
