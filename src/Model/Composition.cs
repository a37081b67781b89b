/*
 * Keeps a song as JSON in the user's personal folder under its identifier, and loads, saves and
 * deletes it there. Delete also removes the files that Config keeps for the song: its song file,
 * its recording and each voice effect's version of that recording.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace MusicMaker.Model
{
	public class Composition
	{
		public string identifier;
		public Dictionary<string, Track> tracks;
		public string coverId;
		public string songTitle;
		public string songAuthor;

		public Composition()
		{
			// The "N" format gives 32 hex digits without hyphens, which become the file name;
			// Json.NET calls this constructor too and then overwrites identifier with the stored
			// value.
			identifier = Guid.NewGuid().ToString("N");
		}

		public static Composition Load(string aIdentifier)
		{
			var filePath = GetFilePath(aIdentifier);
			if (!File.Exists(filePath))
			{
				// A song that was never saved gives null, not an empty composition.
				return null;
			}

			return JsonConvert.DeserializeObject<Composition>(File.ReadAllText(filePath));
		}

		public void Save()
		{
			// Overwrites any file already saved under this identifier.
			File.WriteAllText(GetFilePath(identifier), JsonConvert.SerializeObject(this));
		}

		public void Delete()
		{
			var filePath = GetFilePath(identifier);
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}

			Config.DeleteSongFile(this);

			var recordingPath = Config.GetRecordingFilePath(identifier);
			if (File.Exists(recordingPath))
			{
				File.Delete(recordingPath);
			}

			foreach (var effect in Config.GetVoiceEffects())
			{
				var effectPath = Config.GetRecordingWithEffectFilePath(identifier, effect);
				if (File.Exists(effectPath))
				{
					File.Delete(effectPath);
				}
			}
		}

		public bool IsMissionReward()
		{
			return Config.GetMissionRewards().Contains(identifier);
		}

		private static string GetFilePath(string aIdentifier)
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), aIdentifier + ".json");
		}
	}
}
