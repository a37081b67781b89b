/*
 * Builds the launch screen: a background, a logo on Android only, and a play button placed by
 * platform and screen height that opens either a composer page or a home page. When the app has
 * launched before, it also adds a scheduled promo image and a button that opens an external link
 * after the user confirms. While the page is visible, a timer wiggles the play button every three
 * seconds; app sleep and resume messages pause and restart that timer. A background check can show
 * a server message and then end the process.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ExpansionDownloader;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using MusicMaker.Abstractions;
using MusicMaker;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;

namespace MusicMaker
{
	public class SplashPage : ContentPage
	{
		/// <summary>
		/// Its IsEnabled flag also guards the tap handler against a second tap while navigation is
		/// in progress.
		/// </summary>
		Image playBtn;
		/// <summary>
		/// Created in OnAppearing and closed and set to null in OnDisappearing, so null means the
		/// page is not showing; the sleep and resume handlers rely on that.
		/// </summary>
		System.Timers.Timer wiggleTimer;

		public SplashPage ()
		{
			NavigationPage.SetHasNavigationBar (this, false);

			this.BackgroundImage = Config.GetScreenHeightSpecificImageFilename ("launch_bg");

			var layout = new AbsoluteLayout ();

			// Logo
			if (Device.OS == TargetPlatform.Android) {
				var logo = new Image {
					Source = ImageSource.FromFile (Config.GetTabletSpecificImageFilename ("launch_logo")),
				};
				layout.Children.Add (logo, new Rectangle (0.5, 0.1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional); 
			}

			// Play button
			playBtn = new Image {
				Source = ImageSource.FromFile ("launch_btn"),
			};
			AbsoluteLayout.SetLayoutFlags (playBtn, AbsoluteLayoutFlags.PositionProportional);
			// Worked cases: on iOS a height of 480 or 1024 gives 0.35, 568 or more gives 0.45, and
			// anything else keeps 0.5; on Android a height of 640 at density 1.5 gives 960, which
			// is at least 730, so 0.35.
			float playBtnOffset = 0.5f;
			if (Device.OS == TargetPlatform.iOS) {
				if (App.ScreenSize.Height == 480 || App.ScreenSize.Height == 1024) {
					playBtnOffset = 0.35f;
				} else if (App.ScreenSize.Height >= 568) {
					playBtnOffset = 0.45f;
				}
			} else if (Device.OS == TargetPlatform.Android) {
				if ((App.ScreenSize.Height * App.ScreenDensity) >= 730) {
					playBtnOffset = 0.35f;
				}
			}
			AbsoluteLayout.SetLayoutBounds (playBtn, new Rectangle (0.5 /* Center */, playBtnOffset /* Offset from top */, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

			var tapGestureRecognizer = new TapGestureRecognizer ();
			tapGestureRecognizer.Tapped += async (s, e) => {
				// The button is re-enabled once the push finishes, and again in OnAppearing.
				if (!playBtn.IsEnabled) {
					return;
				}
				playBtn.IsEnabled = false;
				var progress = Acr.UserDialogs.UserDialogs.Instance.Loading ();
				progress.Show ();
				// Track entered
				Analytics.LogEvent("PlayBtn", true);

				Page page;
				// On first launch the user goes straight to the composer with a null argument
				// instead of the home page.
				if (Settings.FirstTimeLaunch) {
					page = new ComposerPage (null);
				} else {
					page = new HomePage ();
				}

				App.PlaySoundEffect ("btn_press");
				progress.Hide ();
				await Navigation.PushAsync (page);
				playBtn.IsEnabled = true;
			};
			playBtn.GestureRecognizers.Add (tapGestureRecognizer);
			layout.Children.Add (playBtn);

			if (!Settings.FirstTimeLaunch)
			{
				string id, url;
				// The id picks the promo image, and the url is captured by the promo tap handler
				// below.
				Config.GetScheduledPromoId(out id, out url);
				var friend = new FullWidthImage
				{
					Filename = Config.GetScreenWidthSpecificImageFilename(id),
					Source = ImageSource.FromFile(Config.GetScreenWidthSpecificImageFilename(id)),
				};
				AbsoluteLayout.SetLayoutFlags(friend, AbsoluteLayoutFlags.PositionProportional);
				AbsoluteLayout.SetLayoutBounds(friend, new Rectangle(0.5 /* Center */, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
				layout.Children.Add(friend);

				// Promo
				var promo = new AbsoluteLayout();

				var promoButton = new ResizableImage
				{
					CapWidth = 16,
					Aspect = Aspect.Fill, // Stretch
					Source = ImageSource.FromFile("btn_purple"),
				};
				promo.Children.Add(promoButton, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

				var promoLabel = new CustomFontLabel
				{
					FontName = "LegoBFF",
					XAlign = TextAlignment.Center,
					FontSize = 17,
					TextColor = Color.White,
					Text = L10n.Localize("Moreonlego"),
				};
				promo.Children.Add(promoLabel, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

				// On Tap..
				var promoTapRecognizer = new TapGestureRecognizer();
				promoTapRecognizer.Tapped += async (s, e) => {
					App.PlaySoundEffect("btn_press");
					// Only a Yes answer logs the event and opens the url.
					var result = await DisplayAlert(L10n.Localize("Youareabouttoleavetheapp"), null, L10n.Localize("Yes"), L10n.Localize("No"));
					if (result)
					{
						Analytics.LogEvent("LegoCTA", false);
						Device.OpenUri(new Uri(url));
					}
				};
				promo.GestureRecognizers.Add(promoTapRecognizer);

				// Spans 90% of the width near the bottom and is added after the promo image, so it
				// is drawn on top of it.
				layout.Children.Add(promo, new Rectangle(0.5, 0.99 /* Center */, 0.9, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
			}

            // Sleep and resume only stop or restart an existing timer and never create one.
            MessagingCenter.Subscribe<App>(this, "OnSleep", (sender)=>{
                if(wiggleTimer != null)
                {
                    wiggleTimer.Stop();
                }
            });
            
			MessagingCenter.Subscribe<App>(this, "OnResume", (sender)=>{
                if(wiggleTimer != null)
                {
                    wiggleTimer.Start();
                }
			});
            
			Content = layout;

			// The check runs off the UI thread, so the alert has to be sent back to the main
			// thread.
			Task.Run(async  () => {
			    if (await API.CheckKillSwitch())
                {
                    Device.BeginInvokeOnMainThread(KillSwitch);
                }
			});
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			playBtn.IsEnabled = true;
			if (wiggleTimer == null) {
				// With AutoReset on, Elapsed fires every 3000 ms; each firing rotates to 10, then
				// -10, then 0 degrees in 150 ms steps, 450 ms in total.
				wiggleTimer = new System.Timers.Timer(3000); //3Seconds
				wiggleTimer.AutoReset = true;

				ElapsedEventHandler eHandler = (sender, e) => {
					// Elapsed is raised on a pool thread, but view animations must run on the main
					// thread.
					Device.BeginInvokeOnMainThread(async () => {
						await playBtn.RotateTo (10, 150, Easing.CubicOut);
						await playBtn.RotateTo (-10, 150, Easing.CubicOut);
						await playBtn.RotateTo (0, 150, Easing.CubicOut);
					});

				};
				wiggleTimer.Elapsed += eHandler;

				wiggleTimer.Start ();
			}

		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();

			if (wiggleTimer != null) {
				// Close releases the timer, and setting it to null lets the next OnAppearing build
				// a fresh one.
				wiggleTimer.Close ();
				wiggleTimer = null;
			}
		}

		async void KillSwitch()
		{
			var message = await API.GetKillSwitchMessage();
			var okay = L10n.Localize("Okay");
			await DisplayAlert(null, message, okay);
			// Because DisplayAlert is awaited, the process ends only after the user dismisses the
			// message.
			global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
		}
	}
}
