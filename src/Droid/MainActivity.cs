/*
 * Sets up the Android side of the Forms app. OnCreate loads the native audio libraries, goes
 * fullscreen and initializes Forms. It then fills static App fields (screen size in
 * density-independent units, density, version string, terms HTML), sets up the dialog and
 * analytics services, and loads App. PickPhoto stores a callback and opens an image chooser, and
 * OnActivityResult sends the chosen image back to that callback by its request code.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;
using System.IO;
using Acr.UserDialogs;
using Flurry.Analytics;


namespace MusicMaker.Droid
{
	[Activity (Label = "Music Maker", ConfigurationChanges=Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, Icon="@drawable/icon")]
	public class MainActivity : global::XLabs.Forms.XFormsApplicationDroid
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

            Java.Lang.JavaSystem.LoadLibrary("bass");
            Java.Lang.JavaSystem.LoadLibrary("bass_fx");

            this.Window.AddFlags(WindowManagerFlags.Fullscreen);
            this.Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

			global::Xamarin.Forms.Forms.Init (this, bundle);

            // Pixels divided by density give density-independent units; for example, 1080 px at
            // density 3.0 gives a width of 360.
            App.ScreenSize = new Xamarin.Forms.Size(
				Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density, 
				Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density
			);
            App.ScreenDensity = Resources.DisplayMetrics.Density;

            // The version reads as the name followed by the code in parentheses, for example 1.2
            // (12).
            App.Version = PackageManager.GetPackageInfo(PackageName, 0).VersionName
                + " (" + PackageManager.GetPackageInfo(PackageName, 0).VersionCode + ")";

            using (var sr = new StreamReader(Assets.Open("terms.html")))
                App.termsHtml = sr.ReadToEnd();

            // Dialogs need the activity, so this comes after Forms.Init, which sets Forms.Context.
            Acr.UserDialogs.UserDialogs.Init((Activity)Xamarin.Forms.Forms.Context);

            FlurryAgent.SetVersionName(PackageManager.GetPackageInfo(PackageName, 0).VersionName);
            FlurryAgent.Init(this, "YOUR_FLURRY_API_KEY");

			LoadApplication (new App ());
		}

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // A cancelled pick still returns here, without calling the callback or the base
            // handler.
            if (requestCode == PICK_PHOTO_REQUEST)
            {
                if (resultCode == Result.Ok)
                {
                    OnPhotoPicked(data.Data);
                }

                return;
            }

            if (requestCode == PICK_FILE_REQUEST)
            {
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private Action<Android.Net.Uri> OnPhotoPicked;
        private const int PICK_PHOTO_REQUEST = 1002;
        public const int PICK_FILE_REQUEST = 1001;

        public void PickPhoto(Action<Android.Net.Uri> callback)
        {
            // Only the latest callback is kept, so a second call before the result arrives
            // replaces the first.
            OnPhotoPicked = callback;

            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            StartActivityForResult(intent, PICK_PHOTO_REQUEST);
        }
    }
}
