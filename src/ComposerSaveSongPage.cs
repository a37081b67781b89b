/*
 * Builds the last step of composing a song. The page first shows a paged strip of album covers.
 * Once a cover is chosen, it shows title and author fields, a download/share button and a Done
 * button that saves. didSelectAlbumCover tracks which of the two states is active, and Next, a
 * cover tap and Back switch between them through SelectAlbumCover, which slides the camera button
 * and callout images off or on screen and swaps Next for Done. OnAppearing runs a one-time entry
 * animation and then either fades in a first-time tutorial or, after a delay, swaps the callout
 * text for its button. Done calls SaveSong, which writes the composition and, for a completed
 * mission, puts a reward composition at the front of the playlist before returning to the root
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using XLabs.Forms.Controls;

namespace MusicMaker
{
	public partial class ComposerSaveSongPage : ContentPage
	{
		RelativeLayout pageLayout;
		Image backBtn;
		Image nextBtn;
		Image doneBtn;
		/// <summary>
		/// Starts at 8 but is replaced in the constructor from an Android dimension resource; it
		/// sets the gaps between the navigation bar, cover strip, bottom area and download button.
		/// </summary>
		float verticalPadding = 8;
		AbsoluteLayout navigationLayout;
		/// <summary>
		/// Set to 1 when the composition's own cover is prepended at index 0 of the adapter,
		/// otherwise left at 0; OnAppearing uses it to turn a stock cover id into a strip position.
		/// </summary>
		int firstStockCoverIndex;
		Abstractions.Droid.PagedScrollView albumScrollView;
		/// <summary>
		/// True while the title/author state is shown; Back uses it to choose between undoing the
		/// selection and leaving the page, and cover taps are ignored while it is set.
		/// </summary>
		bool didSelectAlbumCover = false;
		Image cameraBtn;
		Image adLogo;
		Image adText;
		Image adBtn;
		AbsoluteLayout songInfoLayout;
		ExtendedEntry songNameEntry;
		ExtendedEntry songAuthorEntry;
		Image downloadBtn;
		TutorialVideoView tutorialVideoView;

		/// <summary>
		/// Cleared after the first OnAppearing pass finishes, so appearing again does not replay
		/// the entry animation.
		/// </summary>
		bool shouldAnimateOnAppear = true;
		/// <summary>
		/// Cleared by SelectAlbumCover and after the delayed swap, so the callout text is swapped
		/// for the button at most once and not after a cover was chosen.
		/// </summary>
		bool shouldAnimateArtMakerButton = true;
		Model.Composition currentComposition;
		Model.Mission currentMission;

		public ComposerSaveSongPage(Model.Composition aComposition, Model.Mission aMission = null)
		{
			currentComposition = aComposition;
			currentMission = aMission;

			// The page hides the navigation bar and uses its own back, next and done images
			// instead.
			NavigationPage.SetHasNavigationBar(this, false);
			BackgroundImage = Config.GetScreenHeightSpecificImageFilename("bkg_main");

			pageLayout = new RelativeLayout();
			pageLayout.IsClippedToBounds = true;

			navigationLayout = new AbsoluteLayout() { Padding = 8 };

			nextBtn = new Image();
			nextBtn.Source = ImageSource.FromFile("icon_composer_next");
			AbsoluteLayout.SetLayoutFlags(nextBtn, AbsoluteLayoutFlags.PositionProportional);
			// Next and Done share the same right-edge bounds; Done starts transparent and hidden,
			// so only one of them is shown at a time.
			AbsoluteLayout.SetLayoutBounds(nextBtn, new Rectangle(.98, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			navigationLayout.Children.Add(nextBtn);

			doneBtn = new Image();
			doneBtn.Source = ImageSource.FromFile("btn_done");
			TapGestureRecognizer doneTouch = new TapGestureRecognizer();
			doneTouch.Tapped += delegate (object s, EventArgs e)
			{
				// Disabling the button on the first tap stops a second tap from saving twice while
				// navigation runs.
				if (doneBtn.IsEnabled)
				{
					doneBtn.IsEnabled = false;

					App.StopAnySoundEffect();
					App.PlaySoundEffect("btn_press");

					// Complete() is called only when a mission was passed in, and it runs before
					// SaveSong, which reads currentMission.Completed.
					if(currentMission != null && currentMission.Complete())
					{
						Analytics.LogEvent("MissionsCompleted");
					}

					SaveSong();

					// On first launch the bottom of the navigation stack is replaced with a
					// HomePage, so PopToRootAsync lands there; the flag is cleared so this happens
					// once.
					if (Settings.FirstTimeLaunch)
					{
						Navigation.RemovePage(Navigation.NavigationStack[0]);
						Navigation.InsertPageBefore(new HomePage(), Navigation.NavigationStack[0]);
						Settings.FirstTimeLaunch = false;
					}

					Navigation.PopToRootAsync();
				}
			};
			doneBtn.GestureRecognizers.Add(doneTouch);
			AbsoluteLayout.SetLayoutFlags(doneBtn, AbsoluteLayoutFlags.PositionProportional);
			AbsoluteLayout.SetLayoutBounds(doneBtn, new Rectangle(.98, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			doneBtn.Opacity = 0;
			doneBtn.IsVisible = false;
			navigationLayout.Children.Add(doneBtn);

			backBtn = new Image();
			backBtn.Source = ImageSource.FromFile("icon_composer_back");
			AbsoluteLayout.SetLayoutFlags(backBtn, AbsoluteLayoutFlags.PositionProportional);
			AbsoluteLayout.SetLayoutBounds(backBtn, new Rectangle(.02, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			navigationLayout.Children.Add(backBtn);

			TapGestureRecognizer nextTouch = new TapGestureRecognizer();
			nextTouch.Tapped += async delegate (object s, EventArgs e)
			{
				if(nextBtn.IsEnabled)
				{
					// Next disables itself and enables Back; SelectAlbumCover re-enables both when
					// its animations end, so taps during the animation are ignored.
					nextBtn.IsEnabled = false;
					backBtn.IsEnabled = true;

					App.PlaySoundEffect("btn_press");

					await SelectAlbumCover(true);
				}
			};
			nextBtn.GestureRecognizers.Add(nextTouch);

			TapGestureRecognizer backTouch = new TapGestureRecognizer();
			backTouch.Tapped += async delegate (object s, EventArgs e)
			{
				if(backBtn.IsEnabled)
				{
					backBtn.IsEnabled = false;
					nextBtn.IsEnabled = true;

					App.StopAnySoundEffect();
					App.PlaySoundEffect("btn_press");

					// In the title/author state Back returns to the cover strip; otherwise it
					// leaves the page.
					if(didSelectAlbumCover)
					{
						await SelectAlbumCover(false);
					} else {
						await Navigation.PopAsync();
					}
				}
			};
			backBtn.GestureRecognizers.Add(backTouch);

			pageLayout.Children.Add(navigationLayout, null, null, Constraint.RelativeToParent(parent => parent.Width));

			// Replaces the default padding with the platform dimension resource.
			verticalPadding = Android.App.Application.Context.Resources.GetDimension(Resource.Dimension.savesong_vertical_padding);

			albumScrollView = new Abstractions.Droid.PagedScrollView();
			albumScrollView.Adapter = new Abstractions.Droid.CoversAdapter(albumScrollView, null);
			// Tapping a cover acts like Next, but only while no cover is selected.
			albumScrollView.OnItemClick = delegate (int position) { if(!didSelectAlbumCover) SelectAlbumCover(true); };
			albumScrollView.Padding = .15f;
			albumScrollView.SetHeightRequest(40, Resource.Dimension.cover_size);
			albumScrollView.SizeChanged += delegate {
				// Keeps the strip directly under the navigation bar, full screen width, whenever
				// its size changes.
				AbsoluteLayout.SetLayoutBounds(albumScrollView, new Rectangle(0, navigationLayout.Height + verticalPadding, App.ScreenSize.Width, albumScrollView.Height));
			};

			String coverToPrepend = currentComposition.coverId;
			// A cover id longer than two characters is treated as a custom cover with its own file
			// path and is inserted at index 0, which shifts every stock cover down by one; ids of
			// two characters or fewer are read as numbers in OnAppearing.
			if (coverToPrepend != null && coverToPrepend.Length > 2)
			{
				(albumScrollView.Adapter as Abstractions.Droid.CoversAdapter).Insert(0, coverToPrepend, Config.GetAlbumCoverPath(coverToPrepend));
				firstStockCoverIndex = 1;
			}

			pageLayout.Children.Add(albumScrollView, null, Constraint.RelativeToView(navigationLayout, (parent, view) => view.Y + view.Height + verticalPadding));

			var bottomLayout = new AbsoluteLayout();
			// bottomLayout fills the height left below the strip: parent height minus the strip's
			// bottom edge minus one padding.
			pageLayout.Children.Add(bottomLayout, null, Constraint.RelativeToView(albumScrollView, (parent, view) => view.Y + view.Height + verticalPadding), Constraint.RelativeToParent(parent => parent.Width), Constraint.RelativeToView(albumScrollView, (parent, view) => parent.Height - (view.Y + view.Height) - verticalPadding));

			cameraBtn = new Image();
			cameraBtn.Source = ImageSource.FromFile("btn_camera");
			TapGestureRecognizer cameraTouch = new TapGestureRecognizer();
			cameraTouch.Tapped += async delegate (object s, EventArgs e)
			{
				// Uses the page's own IsEnabled as the guard, so a second tap cannot open the
				// picker while the first is pending; it is restored after
				// SelectCoverFromPhotoLibrary returns.
				if(IsEnabled)
				{
					IsEnabled = false;

					App.PlaySoundEffect("btn_press");

					await SelectCoverFromPhotoLibrary();

					IsEnabled = true;
				}
			};
			cameraBtn.GestureRecognizers.Add(cameraTouch);
			// Logo is rendered last, so it overlaps this to give a "hiding under logo" effect
			bottomLayout.Children.Add(cameraBtn, new Rectangle(App.ScreenSize.Width, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

			adLogo = new Image();
			adLogo.Source = ImageSource.FromFile(Config.GetTabletSpecificImageFilename("bkg_am_callout_1"));

			string l = L10n.Locale();

			// An unsupported locale falls back to "en", and "nb" is mapped to "no"; the result is
			// the suffix of the callout image names, e.g. "nb" gives "bkg_am_callout_no".
			if(!Config.GetSupportedLanguages().Contains(l))
				l = "en";
			else if (l == "nb")
				l = "no";

			Console.WriteLine(l);

			adText = new Image();
			adText.Source = ImageSource.FromFile(Config.GetTabletSpecificImageFilename("bkg_am_callout_" + l));

			adBtn = new Image();
			adBtn.Source = ImageSource.FromFile(Config.GetTabletSpecificImageFilename("bkg_am_callout2_" + l));
			TapGestureRecognizer adBtnTouch = new TapGestureRecognizer();
			adBtnTouch.Tapped += async delegate (object s, EventArgs e)
			{
				App.PlaySoundEffect("btn_press");

				// The user confirms before leaving the app; only a Yes logs the event and opens
				// the store page for the current platform.
				var answer = await DisplayAlert(L10n.Localize("Youareabouttoleavetheapp"), null, L10n.Localize("Yes"), L10n.Localize("No"));

				if (answer == true)
				{
					Analytics.LogEvent("ArtMakerCTA");

					if (Device.OS == TargetPlatform.iOS)
					{
						Device.OpenUri(new Uri("itms-apps://itunes.apple.com/app/id000000000"));
					}
					else {
						Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.example.artmaker&hl=en"));
					}
				}
			};
			adBtn.GestureRecognizers.Add(adBtnTouch);

			// Logo is rendered last, so it overlaps this to give a "hiding under logo" effect
			bottomLayout.Children.Add(adText, new Rectangle(App.ScreenSize.Width, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.YProportional);

			// adText and adBtn start off the right edge and adLogo off the left (x = minus screen
			// width); the YProportional y of 1 pins all three to the bottom.
			bottomLayout.Children.Add(adLogo, new Rectangle(-App.ScreenSize.Width, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.YProportional);

			bottomLayout.Children.Add(adBtn, new Rectangle(App.ScreenSize.Width, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.YProportional);

			songInfoLayout = new AbsoluteLayout();

			// The stretchable background is 80% of the screen width and the entries 70%, so the
			// text stays inside it.
			var songInfoBg = new Abstractions.ResizableImage();
			songInfoBg.CapWidth = 16;
			songInfoBg.Source = ImageSource.FromFile("button_song_name");
			songInfoBg.Aspect = Aspect.Fill;
			songInfoBg.WidthRequest = App.ScreenSize.Width * .8;
			songInfoLayout.Children.Add(songInfoBg, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

			songNameEntry = new ExtendedEntry();
			songNameEntry.BackgroundColor = Color.Transparent;
			songNameEntry.Placeholder = L10n.Localize("MySong");
			songNameEntry.PlaceholderTextColor = Color.FromHex("#B292ED");
			// The title is prefilled only when the composition already has one; otherwise the
			// placeholder shows.
			if (currentComposition.songTitle != null) {
				songNameEntry.Text = currentComposition.songTitle;
			}
			songNameEntry.TextColor = Color.White;
			songNameEntry.HasBorder = false;
			songNameEntry.XAlign = TextAlignment.Center;
			songNameEntry.WidthRequest = App.ScreenSize.Width * .7;
			songInfoLayout.Children.Add(songNameEntry, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

			songAuthorEntry = new ExtendedEntry();
			songAuthorEntry.BackgroundColor = Color.Transparent;
			songAuthorEntry.Placeholder = L10n.Localize("ByMe");
			songAuthorEntry.PlaceholderTextColor = Color.FromHex("#B292ED");
			if (currentComposition.songAuthor != null) {
				songAuthorEntry.Text = currentComposition.songAuthor;
			}
			songAuthorEntry.TextColor = Color.White;
			songAuthorEntry.HasBorder = false;
			songAuthorEntry.XAlign = TextAlignment.Center;
			songAuthorEntry.WidthRequest = App.ScreenSize.Width * .7;
			// Both entries get the same initial bounds; the SizeChanged handler below moves them
			// apart vertically.
			songInfoLayout.Children.Add(songAuthorEntry, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

			bottomLayout.Children.Add(songInfoLayout);

			downloadBtn = new Image();
			downloadBtn.Source = ImageSource.FromFile("btn_download");
			TapGestureRecognizer downloadTouch = new TapGestureRecognizer();
			downloadTouch.Tapped += async delegate (object sender, EventArgs e)
			{
				App.PlaySoundEffect("btn_press");

				Analytics.LogEvent("SongsDownloaded");

				// The frame handed to ShareSong uses the download button's x and size, with a y
				// below the song info area plus two paddings.
				Xamarin.Forms.Rectangle frame = new Xamarin.Forms.Rectangle(downloadBtn.X, bottomLayout.Y + songInfoLayout.Height + 2 * verticalPadding,
																			downloadBtn.Width, downloadBtn.Height);

				// GetSongTitle supplies the placeholder title when the field is empty.
				await Abstractions.AudioSharer.ShareSong(GetSongTitle(), currentComposition, frame);
			};
			downloadBtn.GestureRecognizers.Add(downloadTouch);
			bottomLayout.Children.Add(downloadBtn);

			// Keeps songInfoLayout parked off the right edge. It centres the name entry in the top
			// half and the author entry in the bottom half, using the name entry's x, height and
			// size for both. For a height of 120 and an entry height of 40, name y = 30 − 20 = 10
			// and author y = 60 + 10 = 70.
			songInfoLayout.SizeChanged += delegate {
				AbsoluteLayout.SetLayoutBounds(songInfoLayout, new Rectangle(App.ScreenSize.Width, verticalPadding, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
				songNameEntry.Layout(new Rectangle(new Point(songNameEntry.X, (songInfoLayout.Height / 4) - (songNameEntry.Height / 2)), songNameEntry.Bounds.Size));
				songAuthorEntry.Layout(new Rectangle(new Point(songNameEntry.X, (songInfoLayout.Height / 2) + ((songInfoLayout.Height / 4) - (songNameEntry.Height / 2))), songNameEntry.Bounds.Size));
				// The download button sits below the song info area; a padding of 0 is replaced by
				// 8 here.
				AbsoluteLayout.SetLayoutBounds(downloadBtn, new Rectangle(App.ScreenSize.Width, songInfoLayout.Y + songInfoLayout.Height + (verticalPadding == 0 ? 8 : verticalPadding), AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			};

			// The tutorial is built only on the first visit; it starts transparent and covers the
			// whole screen.
			if (Settings.FirstTimeAlbumCover)
			{
				tutorialVideoView = new TutorialVideoView(L10n.Localize("FinishYourSong"), "Finish_Your_Song.mp4");

				// To overlay song name/author field, this is added afterward
				tutorialVideoView.Opacity = 0;
				// Closing the tutorial fades it out, clears the first-time flag and then starts
				// the delayed callout swap.
				tutorialVideoView.OnClick = async delegate (TutorialVideoView v)
				{
					await v.FadeTo(0, 250, Easing.CubicInOut);
					v.IsVisible = false;
					Settings.FirstTimeAlbumCover = false;
					await ShouldAnimateArtMakerButton();
				};
				pageLayout.Children.Add(tutorialVideoView, null, null, Constraint.Constant(App.ScreenSize.Width), Constraint.Constant(App.ScreenSize.Height));
			}

			// pageLayout is wrapped in a ScrollView, so content taller than the screen can be
			// scrolled.
			ScrollView scrollView = new ScrollView();
			scrollView.Content = pageLayout;
			this.Content = scrollView;
		}

		/// <summary>
		/// async void lifecycle override; the whole animated sequence runs only while
		/// shouldAnimateOnAppear is set.
		/// </summary>
		protected async override void OnAppearing()
		{
			base.OnAppearing();

			Analytics.LogEvent("AlbumCoversVisited");

			if (shouldAnimateOnAppear)
			{
				App.PlaySoundEffect("applause");

				// A stock id is parsed as a number and offset by −1 when no custom cover was
				// prepended, e.g. "5" with firstStockCoverIndex 0 gives position 4; position 0 or
				// less means no scroll.
				if (currentComposition.coverId.Length <= 2)
				{
					short currentCoverId = short.Parse(currentComposition.coverId);
					short positionOffset = (firstStockCoverIndex == 0) ? (short)-1 : (short)0;
					int position = currentCoverId + positionOffset;
					if (position > 0)
					{
						await albumScrollView.ScrollToIndex(position, true);
					}
				}

				// The camera button moves to the centre, animated on iOS and placed directly
				// elsewhere, then its bounds become proportional (.5) so later layout passes keep
				// it centred.
				AbsoluteLayout.SetLayoutFlags(cameraBtn, AbsoluteLayoutFlags.XProportional);

				if (Device.OS == TargetPlatform.iOS)
				{
					await cameraBtn.LayoutTo(new Rectangle(App.ScreenSize.Width / 2 - cameraBtn.Width / 2, 0, cameraBtn.Width, cameraBtn.Height), 150, Easing.CubicInOut);
					AbsoluteLayout.SetLayoutBounds(cameraBtn, new Rectangle(.5, cameraBtn.Y, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
				}
				else {
					cameraBtn.Layout(new Rectangle(App.ScreenSize.Width / 2 - cameraBtn.Width / 2, 0, cameraBtn.Width, cameraBtn.Height));
					AbsoluteLayout.SetLayoutBounds(cameraBtn, new Rectangle(.5, verticalPadding, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
				}

				// The logo and then the callout text slide to the centre one after another, each
				// for 150 ms, then switch to proportional bounds.
				await adLogo.LayoutTo(new Rectangle(App.ScreenSize.Width / 2 - adLogo.Width / 2, adLogo.Y, adLogo.Width, adLogo.Height), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(adLogo, AbsoluteLayoutFlags.PositionProportional);
				AbsoluteLayout.SetLayoutBounds(adLogo, new Rectangle(.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

				await adText.LayoutTo(new Rectangle(App.ScreenSize.Width / 2 - adText.Width / 2, adText.Y, adText.Width, adText.Height), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(adText, AbsoluteLayoutFlags.PositionProportional);
				AbsoluteLayout.SetLayoutBounds(adText, new Rectangle(.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

				// The first visit shows the tutorial; later visits go straight to the delayed
				// callout swap.
				if (Settings.FirstTimeAlbumCover)
				{
					await tutorialVideoView.FadeTo(1, 250, Easing.CubicInOut);
				}
				else {
					await ShouldAnimateArtMakerButton();
				}

				// Cleared only after every animation above has finished.
				shouldAnimateOnAppear = false;
			}
		}

		/// <summary>
		/// Waits 3 seconds, then, if still allowed, moves adText off the right edge at the button's
		/// height and slides adBtn to the centre; selecting a cover during the wait clears the flag
		/// and skips the swap.
		/// </summary>
		async Task ShouldAnimateArtMakerButton()
		{
			await Task.Delay(3000);

			if (shouldAnimateArtMakerButton)
			{
				await adText.LayoutTo(new Rectangle(App.ScreenSize.Width, adBtn.Y, adText.Width, adText.Height), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(adText, AbsoluteLayoutFlags.YProportional);
				AbsoluteLayout.SetLayoutBounds(adText, new Rectangle(App.ScreenSize.Width, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

				await adBtn.LayoutTo(new Rectangle(App.ScreenSize.Width / 2 - adBtn.Width / 2, adBtn.Y, adBtn.Width, adBtn.Height), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(adBtn, AbsoluteLayoutFlags.PositionProportional);
				AbsoluteLayout.SetLayoutBounds(adBtn, new Rectangle(.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

				shouldAnimateArtMakerButton = false;
			}
		}

		/// <summary>
		/// For true it locks the strip, swaps Next for Done, sends the camera button and callouts
		/// off screen, marks the current cover selected and slides in the song info and download
		/// button. For false it reverses those steps, clears the selection and unlocks the strip.
		/// </summary>
		async Task SelectAlbumCover(bool aSelected)
		{
			didSelectAlbumCover = aSelected;
			// Any change of state cancels a pending callout swap.
			shouldAnimateArtMakerButton = false;

			if(aSelected)
			{
				albumScrollView.CanScroll = false;

				await nextBtn.FadeTo(0, 150, Easing.CubicInOut);
				nextBtn.IsVisible = false;
				doneBtn.FadeTo(1, 150, Easing.CubicInOut);
				doneBtn.IsVisible = true;
				// Each move is animated with LayoutTo and then stored with
				// SetLayoutFlags/SetLayoutBounds, so the next layout pass keeps the new position
				// instead of restoring the old bounds.
				await cameraBtn.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width, cameraBtn.Y), cameraBtn.Bounds.Size), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(cameraBtn, AbsoluteLayoutFlags.None);
				AbsoluteLayout.SetLayoutBounds(cameraBtn, new Rectangle(new Point(App.ScreenSize.Width, cameraBtn.Y), cameraBtn.Bounds.Size));
				await adLogo.LayoutTo(new Rectangle(new Point(- adLogo.Width, adLogo.Y), adLogo.Bounds.Size), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(adLogo, AbsoluteLayoutFlags.YProportional);
				AbsoluteLayout.SetLayoutBounds(adLogo, new Rectangle(- adLogo.Width, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
				await adText.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width, adText.Y), adText.Bounds.Size), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(adText, AbsoluteLayoutFlags.YProportional);
				AbsoluteLayout.SetLayoutBounds(adText, new Rectangle(App.ScreenSize.Width, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
				await adBtn.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width, adBtn.Y), adBtn.Bounds.Size), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(adBtn, AbsoluteLayoutFlags.YProportional);
				AbsoluteLayout.SetLayoutBounds(adBtn, new Rectangle(App.ScreenSize.Width, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

				albumScrollView.SelectedItem = albumScrollView.CurrentItem;

				// The song info area is first placed at the right edge, so it slides in from the
				// right.
				songInfoLayout.Layout(new Rectangle(new Point(App.ScreenSize.Width, verticalPadding), songInfoLayout.Bounds.Size));
				await songInfoLayout.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width / 2 - songInfoLayout.Width / 2, songInfoLayout.Y), songInfoLayout.Bounds.Size), 150, Easing.CubicInOut);

				await downloadBtn.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width / 2 - downloadBtn.Width / 2, downloadBtn.Y), downloadBtn.Bounds.Size), 150, Easing.CubicInOut);
			} else {
				await doneBtn.FadeTo(0, 150, Easing.CubicInOut);
				doneBtn.IsVisible = false;
				nextBtn.IsVisible = true;
				nextBtn.FadeTo(1, 150, Easing.CubicInOut);
				// −1 clears the selected cover.
				albumScrollView.SelectedItem = -1;

				await downloadBtn.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width, downloadBtn.Y), downloadBtn.Bounds.Size), 150, Easing.CubicInOut);
				await songInfoLayout.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width, songInfoLayout.Y), songInfoLayout.Bounds.Size), 150, Easing.CubicInOut);
				// On the way back the button, not adText, returns to the centre beside the camera
				// button and logo.
				await cameraBtn.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width / 2 - cameraBtn.Width / 2, cameraBtn.Y), cameraBtn.Bounds.Size), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(cameraBtn, AbsoluteLayoutFlags.XProportional);
				AbsoluteLayout.SetLayoutBounds(cameraBtn, new Rectangle(.5, cameraBtn.Y, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
				await adLogo.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width / 2 - adLogo.Width / 2, adLogo.Y), adLogo.Bounds.Size), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(adLogo, AbsoluteLayoutFlags.PositionProportional);
				AbsoluteLayout.SetLayoutBounds(adLogo, new Rectangle(.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
				await adBtn.LayoutTo(new Rectangle(new Point(App.ScreenSize.Width / 2 - adBtn.Width / 2, adBtn.Y), adBtn.Bounds.Size), 150, Easing.CubicInOut);
				AbsoluteLayout.SetLayoutFlags(adBtn, AbsoluteLayoutFlags.PositionProportional);
				AbsoluteLayout.SetLayoutBounds(adBtn, new Rectangle(.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

				albumScrollView.CanScroll = true;
			}

			// Re-enabling both buttons here ends the tap guards set by the Next and Back handlers.
			backBtn.IsEnabled = true;
			nextBtn.IsEnabled = true;
		}

		/// <summary>
		/// A null or empty title falls back to the same localized text used as the placeholder, so
		/// the saved value matches what was shown.
		/// </summary>
		string GetSongTitle()
		{
			if (songNameEntry.Text == null || songNameEntry.Text.Length == 0)
				return L10n.Localize("MySong");

			return songNameEntry.Text;
		}

		/// <summary>
		/// Same fallback rule as GetSongTitle, using the author placeholder text.
		/// </summary>
		string GetSongAuthor()
		{
			if (songAuthorEntry.Text == null || songAuthorEntry.Text.Length == 0)
				return L10n.Localize("ByMe");

			return songAuthorEntry.Text;
		}

		void SaveSong()
		{
			// The cover id comes from the adapter at the strip's current item, so it may be the
			// prepended custom cover or a stock cover.
			var sourceId = (albumScrollView.Adapter as Abstractions.Droid.CoversAdapter).coverIds[albumScrollView.CurrentItem];
			currentComposition.coverId = sourceId;

			currentComposition.songTitle = GetSongTitle();

			currentComposition.songAuthor = GetSongAuthor();

			currentComposition.Save();

			// A missing playlist or identifier list is replaced by a new one; the playlist is
			// written only when a reward is added below.
			Model.Playlist playlist = Model.Playlist.Load();
			if(playlist == null)
			{
				playlist = new Model.Playlist();
			}

			List<string> ids = playlist.identifiers;
			if(ids == null)
			{
				ids = new List<string>();
			}

			// check if mission complete
			if(currentMission != null && currentMission.RewardId != null && currentMission.Completed)
			{
				// check if reward not already exist
				if(!ids.Contains(currentMission.RewardId))
				{
					// record
					Model.Composition composition = new Model.Composition();
					// The reward composition uses RewardId as both its identifier and its cover
					// id.
					composition.identifier = currentMission.RewardId;
					composition.coverId = currentMission.RewardId;
					composition.songTitle = currentMission.RewardSongTitle;
					composition.songAuthor = currentMission.RewardSongAuthor;
					composition.Save();

					// Inserting at 0 puts the reward first in the playlist, and the Contains check
					// above keeps it from being added twice.
					ids.Insert(0, composition.identifier);
					playlist.identifiers = ids;
					playlist.Save();

					// Records which reward was unlocked.
					Settings.UnlockRewardId = currentMission.RewardId;
				}
			}
		}

		async Task SelectCoverFromPhotoLibrary()
		{
			// Casts the Forms context to the main activity and starts its photo picker with
			// OnPhotoSelected as the callback; the returned task ends after a fixed 500 ms delay,
			// not when picking finishes.
			var photoPicker = ((Droid.MainActivity)Xamarin.Forms.Forms.Context);
			photoPicker.PickPhoto((srcUri) => OnPhotoSelected(srcUri));
			await Task.Delay(500);
		}
	}
}
