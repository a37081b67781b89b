/*
 * Plays a full-screen landscape video for the videoId passed in the starting Intent. The URL is
 * looked up off the UI thread, then set on the layout's player with a media controller and
 * started. Without a URL the activity closes.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using System.Threading.Tasks;

namespace MusicMaker.Droid
{
	[Activity (Label = "VideoActivity", Theme="@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = ScreenOrientation.Landscape)]			
	public class VideoActivity : Activity
	{
		VideoView player;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView(Resource.Layout.VideoActivity);
			player = FindViewById<VideoView>(Resource.Id.Player);
			Task.Run (async () => {
				string videoId = Intent.GetStringExtra("videoId");
				string url = await Config.GetVideoUrlAsync(videoId);
				if (url != null) {
					// Calls on the view go back to the UI thread.
					RunOnUiThread(() => {
						player.SetVideoURI (Android.Net.Uri.Parse (url));
						player.SetMediaController (new Android.Widget.MediaController (this));
						player.Start ();
					});
				} else {
					Finish();
				}
			});
		}

		protected override void OnStop ()
		{
			base.OnStop ();
			// Leaving the screen ends the activity instead of keeping it stopped.
			Finish ();
		}
	}
}
