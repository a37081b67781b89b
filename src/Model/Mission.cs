/*
 * Describes a mission and its reward song, and records which missions are done as one JSON list of
 * ids in the personal folder. Complete adds this mission's id to that list and saves it, and
 * GetCompleted reads it back; the Completed flag is set only in memory, and the constructor
 * doesn't read the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace MusicMaker.Model
{
	public class Mission
	{
		public string Id { get; private set; }
		public string CoverId { get; private set; }
		public string Title { get; private set; }
		public string Description { get; private set; }
		public string RewardId { get; private set; }
		public string RewardSongTitle { get; private set; }
		public string RewardSongAuthor { get; private set; }
		public bool Completed { get; set; }

		public Mission(string aId, string aCoverId, string aTitle, string aDescription, string aRewardId, string aRewardSongTitle, string aRewardSongAuthor)
		{
			Id = aId;
			CoverId = aCoverId;
			Title = aTitle;
			Description = aDescription;
			RewardId = aRewardId;
			RewardSongTitle = aRewardSongTitle;
			RewardSongAuthor = aRewardSongAuthor;
		}

		public bool Complete()
		{
			var completed = GetCompleted();
			// Returns true only on the first completion; a later call finds the id and writes
			// nothing, though Completed is still set.
			var newlyCompleted = !completed.Contains(Id);
			if (newlyCompleted)
			{
				completed.Add(Id);
				File.WriteAllText(GetFilePath(), JsonConvert.SerializeObject(completed));
			}

			Completed = true;
			return newlyCompleted;
		}

		public static List<string> GetCompleted()
		{
			var filePath = GetFilePath();
			if (!File.Exists(filePath))
			{
				return new List<string>();
			}

			// A missing file gives an empty list, as does a file holding JSON null.
			return JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(filePath)) ?? new List<string>();
		}

		private static string GetFilePath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "missions.json");
		}
	}
}
