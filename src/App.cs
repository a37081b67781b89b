/*
 * Sets the splash page as the root of a navigation stack and starts the BASS audio library at
 * 44100 Hz. PlaySoundEffect copies an effect's MP3 from the assets to the personal folder once,
 * then plays it through BASS, but only if initialization succeeded. Sleep and resume are broadcast
 * through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;

using Android.Content;
using Un4seen.Bass.AddOn;
using Un4seen.Bass;
using System.IO;
using Android.Graphics;

namespace MusicMaker
{
	public class App : Application
	{
		public static float ScreenDensity = 0;
		public static Size ScreenSize;
		public static string Version;

		public App ()
		{
			MainPage = new NavigationPage (new SplashPage ());

			Un4seen.Bass.BassNet.Registration("registered-user@mail.example", "BASS_REGISTRATION_KEY");
			// Device -1 selects the default output; BassReady stays false if initialization fails,
			// and playback is then skipped.
			if (Bass.BASS_Init(-1 /*default*/, 44100, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero))
				BassReady = true;
		}

		public static bool BassReady;

		public static string termsHtml;

		public static void PlaySoundEffect(string aFilename)
		{
			string FullFilePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), string.Format("effect_{0}.mp3", aFilename));
			// BASS_StreamCreateFile needs a real file path, so the asset is copied out the first
			// time and reused after that.
			if (!File.Exists(FullFilePath))
			{
				using (var asset = MusicMaker.Instance.Assets.Open(string.Format("Effects/{0}.mp3", aFilename)))
				using (var dest = File.Create(FullFilePath))
					asset.CopyTo(dest);
			}

			if (BassReady)
			{
				Bass.BASS_Start();
				// With AUTOFREE the stream frees itself once playback ends, so no handle is kept.
				int effectstream = Bass.BASS_StreamCreateFile(FullFilePath, 0L, 0L, BASSFlag.BASS_STREAM_AUTOFREE);
				Bass.BASS_ChannelPlay(effectstream, false);
			}
		}

		public static void StopAnySoundEffect()
		{
			// Stops all BASS output, not only the effect streams; PlaySoundEffect calls BASS_Start
			// again before the next effect.
			Bass.BASS_Stop();
		}

		protected override void OnStart ()
		{
		}

		protected override void OnSleep ()
		{
			MessagingCenter.Send<App> (this, "OnSleep");
		}

		protected override void OnResume ()
		{
			MessagingCenter.Send<App> (this, "OnResume");
		}
	}
}
