/*
 * Saves and loads one list of identifiers as playlist.json in the personal folder; Load gives null
 * when nothing was ever saved, so a caller has to handle that case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace MusicMaker.Model
{
	public class Playlist
	{
		public List<string> identifiers;

		public static Playlist Load()
		{
			var filePath = GetFilePath();
			if (!File.Exists(filePath))
			{
				return null;
			}

			return JsonConvert.DeserializeObject<Playlist>(File.ReadAllText(filePath));
		}

		public void Save()
		{
			File.WriteAllText(GetFilePath(), JsonConvert.SerializeObject(this));
		}

		private static string GetFilePath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "playlist.json");
		}
	}
}
