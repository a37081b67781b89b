// Stand-in for the Xam.Plugins.Settings plugin (Refractored.Xam.Settings): values kept in .settings.json in the Personal folder ($HOME/Documents).
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Refractored.Xam.Settings.Abstractions;

namespace Refractored.Xam.Settings
{
	public static class CrossSettings
	{
		private static readonly ISettings current = new JsonFileSettings();

		public static ISettings Current
		{
			get { return current; }
		}
	}

	public class JsonFileSettings : ISettings
	{
		private static readonly object sync = new object();

		private static string FilePath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".settings.json"); }
		}

		/// <summary>
		/// Here any type that Json.NET can convert is read, while the plugin supports only a fixed
		/// set of value types and throws ArgumentException for others.
		/// </summary>
		public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
		{
			lock (sync)
			{
				JToken token;
				if (!Load().TryGetValue(key, out token) || token.Type == JTokenType.Null)
					return defaultValue;
				return token.ToObject<T>();
			}
		}

		public bool AddOrUpdateValue<T>(string key, T value)
		{
			lock (sync)
			{
				JObject values = Load();
				if (value == null)
					values.Remove(key);
				else
					values[key] = JToken.FromObject(value);
				Save(values);
				return true;
			}
		}

		private static JObject Load()
		{
			string path = FilePath;
			if (!File.Exists(path))
				return new JObject();
			string text = File.ReadAllText(path);
			if (string.IsNullOrWhiteSpace(text))
				return new JObject();
			return JObject.Parse(text);
		}

		private static void Save(JObject values)
		{
			string path = FilePath;
			string folder = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder))
				Directory.CreateDirectory(folder);
			string temp = path + ".tmp";
			File.WriteAllText(temp, values.ToString(Formatting.Indented));
			File.Move(temp, path, true);
		}
	}
}
