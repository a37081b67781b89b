/*
 * Presents the tutorial video list as a modal page. A close icon at the top pops the modal. Below
 * it is a vertical scroll of thumbnails built from Config.GetTutorialVideos, with one grid row per
 * entry. Tapping a thumbnail's play icon disables the page, logs an analytics event and overlays a
 * TutorialVideoView; dismissing that view fades it out, removes it and re-enables the page. The
 * page's IsEnabled flag keeps only one overlay open at a time. The OnSleep message resets that
 * flag because on sleep the overlay removes itself without calling OnClick.
 */
using System;
using Xamarin.Forms;
using MusicMaker.Abstractions;

namespace MusicMaker
{
    public class TutorialsPage : ContentPage
    {
        private AbsoluteLayout pageLayout;
        private Image doneBtn;
        private AbsoluteLayout navigationLayout;		


		private ScrollView videosScrollView;

		public TutorialsPage()
		{
            NavigationPage.SetHasNavigationBar(this, false);

			BackgroundImage = Config.GetScreenHeightSpecificImageFilename("bkg_main");

			pageLayout = new AbsoluteLayout {IsClippedToBounds = true};

			navigationLayout = new AbsoluteLayout {Padding = 8};

			doneBtn = new Image();
			doneBtn.Source = ImageSource.FromFile("icon_close");
			var doneTap = new TapGestureRecognizer();
			doneTap.Tapped += (s, e) =>
			{
				App.PlaySoundEffect("btn_press");
				Navigation.PopModalAsync();
			};
			doneBtn.GestureRecognizers.Add(doneTap);

			navigationLayout.Children.Add(doneBtn, new Rectangle(0.01, 0.1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

			// The navigation row spans the full page width with its height left to auto-size. That
			// height later positions the scroll view.
			pageLayout.Children.Add(navigationLayout, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.WidthProportional);

			// Video Play list
			var videosGrid = new Grid () {
				RowSpacing = 16,
				Padding = new Thickness (8, 8)
			};
            // Tablets get twice the row spacing and wider side padding with no vertical padding.
            if(Device.Idiom == TargetIdiom.Tablet) {
                videosGrid.RowSpacing = 32;
                videosGrid.Padding = new Thickness (16, 0);
            }

			var videos = Config.GetTutorialVideos ();

			for (int i = 0; i < videos.Length; ++i) {

				// Because video is declared inside the loop, each tap handler captures its own
				// entry rather than the last one.
				var video = videos [i];

				var videoView = new StackLayout {
					Orientation = StackOrientation.Vertical,
					Spacing = 4
				};

				var imageLayout = new AbsoluteLayout ();
				
				var image = new Image {
					Source = ImageSource.FromFile (Config.GetTabletSpecificImageFilename(video.identifier))
				};

                var imageFrame = new Frame();
                imageFrame.Content = image;
                imageFrame.OutlineColor = Color.White;
                imageFrame.Padding = 2;
				imageLayout.Children.Add (imageFrame, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

				var playImage = new Image {
					Source = ImageSource.FromFile("btn_video")
				};

				AbsoluteLayout.SetLayoutFlags (playImage, AbsoluteLayoutFlags.PositionProportional);
				AbsoluteLayout.SetLayoutBounds (playImage, new Rectangle (0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

				var tapGesture = new TapGestureRecognizer ();
				tapGesture.Tapped += (s, e) => {
					// The page's IsEnabled value acts as the lock. A second tap while an overlay
					// is open is ignored until the overlay is dismissed or the app sleeps.
					if (IsEnabled) {
                        IsEnabled = false;

                        App.PlaySoundEffect("btn_press");
                        Analytics.LogEvent("TutorialVideoWatched", "TutorialVideoTitle", video.title);

                        var tutorialVideoDialog = new TutorialVideoView(L10n.Localize(video.title), video.url);
                        // The overlay fades out over 250 ms before it is removed, and only then is
                        // the page re-enabled. Further taps therefore stay blocked during the
                        // fade.
                        tutorialVideoDialog.OnClick = async (v) => {
                            await v.FadeTo(0, 250, Easing.CubicInOut);
                            pageLayout.Children.Remove(v);
                            IsEnabled = true;

                        };
                        // Bounds (0,0,1,1) with All flags stretch the overlay over the whole page,
                        // above the list.
                        pageLayout.Children.Add(tutorialVideoDialog, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
					}
				};

				playImage.GestureRecognizers.Add (tapGesture);

				imageLayout.Children.Add (playImage);
				videoView.Children.Add(imageLayout);

				var videoTitle = new CustomFontLabel {
					FontName = "LegoBFF",
					XAlign = TextAlignment.Center,
					FontSize = Device.Idiom == TargetIdiom.Phone ? 16 : 32,
					TextColor = Color.White,
					Text = L10n.Localize(video.title)
				};

				videoView.Children.Add (videoTitle);

				// Each entry goes in column 0, row i, so the entries stack vertically in the order
				// the config returns them.
				videosGrid.Children.Add (videoView, 0, i);
			}

			videosScrollView = new ScrollView ();
			videosScrollView.Orientation = ScrollOrientation.Vertical;
			videosScrollView.Content = videosGrid;
			videosScrollView.WidthRequest = App.ScreenSize.Width;

			// The scroll view is added without bounds. It is positioned only when navigationLayout
			// reports its size.
			pageLayout.Children.Add (videosScrollView);


			navigationLayout.SizeChanged += (sender, e) => {
				// This places the list just below the navigation row and fills the rest of the
				// screen. For example, a 60-high row on a 568-high screen gives a 508-high list
				// starting at y 60.
				AbsoluteLayout.SetLayoutBounds (videosScrollView, new Rectangle (0, navigationLayout.Height, App.ScreenSize.Width, App.ScreenSize.Height - navigationLayout.Height));
			};

			Content = pageLayout;

			// Re-enable the page when the App goes to sleep
            MessagingCenter.Subscribe<App>(this, "OnSleep", sender =>
            {
                IsEnabled = true;
            });
		}


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The event is logged on every appearance, not only the first.
            Analytics.LogEvent("TutorialVideosVisited");
        }
	}
}
