/*
 * Names a shared song file with ".mp3" for a mission reward; other compositions use Config's song
 * file name.
 */
using MusicMaker.Model;

namespace MusicMaker.Abstractions
{
	public partial class AudioSharer
	{
		private static string GenerateFilenameForSong(string name, Composition composition)
		{
			return composition.IsMissionReward() ? name + ".mp3" : Config.GetSongFileName(name);
		}
	}
}
