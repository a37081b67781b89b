/*
 * Shares a song through Android's chooser. First it gets a file in the app's private files
 * directory, either by copying a bundled mission reward byte for byte or by rendering the
 * composition. That file is exposed as a FileProvider content URI with read permission granted,
 * and the chooser is started from the current Forms activity. Both branches name the file with
 * GenerateFilenameForSong, so the returned File matches what was written.
 */
using System;
using System.Linq;
using MusicMaker.Model;
using Xamarin.Forms;
using System.IO;
using Android.Content;
using Android.Webkit;
using Java.IO;
using Android.Net;
using System.Threading.Tasks;
using Android.App;
using MusicMaker.Abstractions;
using MusicMaker.Droid;
using Acr.UserDialogs;
using Android.Support.V4.Content;
using File = Java.IO.File;

namespace MusicMaker.Abstractions
{
	public partial class AudioSharer
	{
		public AudioSharer()
		{
		}

		public static async Task ShareSong(string name, Composition composition, Rectangle aDownloadControlRect = new Rectangle())
		{
			var file = await GetShareFile(name, composition);

			Intent shareIntent = new Intent(Intent.ActionSend);
			shareIntent.SetType("audio/" + SongProcessor.FileExtension);

			// Add data to the intent, the receiving app will decide what to do with it.
			shareIntent.PutExtra(Intent.ExtraSubject, L10n.Localize("IMadeThisForYou"));
			// Another app can't read a private path directly; the authority must equal the package
			// name plus ".fileprovider".
			shareIntent.PutExtra(Intent.ExtraStream, FileProvider.GetUriForFile(Forms.Context, Forms.Context.PackageName + ".fileprovider", file));
			// Without this flag the receiving app could not open the content URI.
			shareIntent.AddFlags(ActivityFlags.GrantReadUriPermission);

			shareIntent.PutExtra(Intent.ExtraText, L10n.Localize("CheckOutThisSpecialSong"));

			var activity = Forms.Context as Activity;

			// The chooser's result comes back to the activity with PICK_FILE_REQUEST as the
			// request code.
			activity.StartActivityForResult(Intent.CreateChooser(shareIntent, name), MainActivity.PICK_FILE_REQUEST);
		}

		private static async Task<File> GetShareFile(string name, Composition composition)
		{
			if (composition.IsMissionReward())
			{
				return await CopyMissionRewardAsync(name, composition);
			}
			else
			{
				return await CreateSongFileAsync(name, composition);
			}
		}

		private static async Task<File> CopyMissionRewardAsync(string name, Composition composition)
		{
			var filename = GenerateFilenameForSong(name, composition);

			// OpenFileOutput in Private mode writes into FilesDir, which is where the returned
			// File points.
			using (var aIn = MusicMaker.Open(Config.GetRewardPath(composition)))
			using (var aOut = Android.App.Application.Context.OpenFileOutput(filename, FileCreationMode.Private))
			{
				await aIn.CopyToAsync(aOut);
			}

			return new File(Android.App.Application.Context.FilesDir, filename);
		}

		private static async Task<File> CreateSongFileAsync(string name, Composition composition)
		{
			var filename = GenerateFilenameForSong(name, composition);

			using (var progDialog = UserDialogs.Instance.Progress(L10n.Localize("ProcessingAudio")))
			{
				// Only the base name is passed, while the returned File uses the full filename, so
				// the two must agree; the progress dialog closes when rendering completes.
				await new SongProcessor(composition).CreateFileAsync(Path.GetFileNameWithoutExtension(filename));
			}

			return new File(Android.App.Application.Context.FilesDir, filename);
		}
	}
}
