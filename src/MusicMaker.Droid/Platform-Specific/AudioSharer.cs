using System;
using System.Linq;
using MusicMaker.Model;
using Xamarin.Forms;
using System.IO;
using Android.Content;
using Android.Webkit;
using Java.Net;
using Java.IO;
using Android.Net;
using System.Threading.Tasks;
using Android.App;
using MusicMaker.Abstractions;
using MusicMaker.Droid;
using Acr.UserDialogs;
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
			shareIntent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file));

			shareIntent.PutExtra(Intent.ExtraText, L10n.Localize("CheckOutThisSpecialSong"));

			var activity = Forms.Context as Activity;

			activity.StartActivityForResult(Intent.CreateChooser(shareIntent, name), 1001);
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
			var filenameInAssets = Config.ASSET_PREFIX_MISSION_REWARDS + composition.missionReward;
			var filename = GenerateFilenameForSong(name, composition);

			using (var aIn = (MainApplication.CurrentActivity as Activity).Assets.Open(filenameInAssets))
			using (var aOut = await FileSystem.OpenFileForWriteAsync(filename))
			{
				await aIn.CopyToAsync(aOut);
			}

			return new File(ShareContentProvider.GetSharePath(), filename);
		}

		private static async Task<File> CreateSongFileAsync(string name, Composition composition)
		{
			bool useWebmCodex = true;
			string audioFilePath, sample;

			using (var progDialog = UserDialogs.Instance.Progress(L10n.Localize("ProcessingAudio")))
			{
				var song = new SongProcessor();

				var totalSamples = SongProcessor.ComputeTotalSamples(composition.bps, composition.data.Count);

				song.Init(totalSamples, useWebmCodex);

				song.AddLoopsFromComposition(composition);
				song.BlendWithNeighbors(Config.WIGGLE_ROOM);

				sample = await song.ConvertOutputToEmbeddableBase64Async(p =>
				{
					var percentComplete = (int)((float)(100 * song.CurrentSample) / (float)totalSamples);

					if (percentComplete >= progDialog.PercentComplete + 5)
					{
						progDialog.PercentComplete = percentComplete;
					}
				}, useWebmCodex);

				audioFilePath = song.GetRecordFile(useWebmCodex);
			}

			var filename = GenerateFilenameForSong(name, composition);

			await FileSystem.CopyAsync(audioFilePath, filename);

			return new File(ShareContentProvider.GetSharePath(), filename);
		}
	}
}
