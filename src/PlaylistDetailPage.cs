/*
 * Shows one playlist's songs as a swipeable row of album covers, with title, author, a progress
 * slider and player buttons. The selected position is kept in homePage.playlistIndex, shared with
 * the home page. UpdateSongControls, OnAppearing and RefreshCurrentSong re-read currentComposition
 * from compositions at that index, so the index must stay in range whenever the list is non-empty.
 * Playback goes through homePage.audioPlayer, and a 500 ms timer copies its progress into the
 * slider and resets the controls once playback has ended. Editing pushes ComposerPage and sets a
 * flag so the cover and labels are reloaded on return. Deleting removes the song from the
 * playlist, then either closes the page or jumps back to the first cover.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using MusicMaker.Abstractions;
using MusicMaker.Abstractions.Droid;
using MusicMaker.Model;
using Xamarin.Forms;

namespace MusicMaker
{
    /// <summary>
    /// A full-screen page for a single playlist, built entirely in code in the constructor; many
    /// tap handlers use the page's own IsEnabled as a busy gate while async work runs.
    /// </summary>
    public class PlaylistDetailPage : ContentPage
    {
        AbsoluteLayout pageLayout;
        Image doneBtn;
        AbsoluteLayout editSongLayout;
        /// <summary>
        /// Vertical gap between the cover strip, the title and the navigation bar; it becomes 16 on
        /// screens taller than 568.
        /// </summary>
        float verticalPadding = 8;
        AbsoluteLayout navigationLayout;
        PagedScrollView albumScrollView;
        AbsoluteLayout bottomLayout;
        CustomFontLabel titleLabel;
        CustomFontLabel authorLabel;
        CustomSlider songSlider;
        Image deleteBtn;
        Image previousBtn;
        Image playBtn;
        Image stopBtn;
        Image nextBtn;
        Image downloadBtn;

        /// <summary>
        /// Saved back through Save after a song's identifier is removed in DeleteSong.
        /// </summary>
        Playlist playlist;
        /// <summary>
        /// The same List instance the caller passed in, so removals made here are visible to the
        /// caller and to the covers adapter built from it.
        /// </summary>
        List<Composition> compositions;
        Composition currentComposition;
        Timer progressTimer;
        /// <summary>
        /// Set in the constructor when the starting song is not the first one; OnAppearing scrolls
        /// there and then clears shouldScrollToSongOnAppear.
        /// </summary>
        int indexToScrollToOnAppear = 0;
        bool shouldScrollToSongOnAppear;
        /// <summary>
        /// Set when the composer is opened so that OnAppearing reloads the edited song's cover and
        /// labels.
        /// </summary>
        bool shouldRefreshCurrentSongOnAppear;
        HomePage homePage;

        /// <summary>
        /// aComposition is located in aCompositions with ==; if it is not found,
        /// homePage.playlistIndex keeps its previous value, and the UpdateSongControls call at the
        /// end of construction indexes the list with it, so that value must be valid.
        /// </summary>
        public PlaylistDetailPage (HomePage aPage, Playlist aPlaylist, List<Composition> aCompositions, Composition aComposition)
        {
            homePage = aPage;
            playlist = aPlaylist;
            compositions = aCompositions;
            currentComposition = aComposition;

            NavigationPage.SetHasNavigationBar (this, false);
            BackgroundImage = Config.GetScreenHeightSpecificImageFilename("bkg_main");

            // Example: a screen height of 667 gives 16 points of padding, while 568 or less keeps
            // 8.
            if (App.ScreenSize.Height > 568) {
                verticalPadding = 16;
            }
            pageLayout = new AbsoluteLayout ();
            pageLayout.IsClippedToBounds = true;


            //NAVIGATION LAYOUT

            navigationLayout = new AbsoluteLayout ();
            navigationLayout.Padding = 8;

            doneBtn = new Image ();
            doneBtn.Source = ImageSource.FromFile ("icon_close");
            var doneBtnEvent = new TapGestureRecognizer ();
            doneBtnEvent.Tapped += (s, e) => {
                // The button disables itself on the first tap so a quick double tap cannot pop the
                // page twice; OnAppearing enables it again.
                if (doneBtn.IsEnabled) {
                    doneBtn.IsEnabled = false;
                    App.PlaySoundEffect ("btn_press");
                    // Resets the slider, the play/stop visibility and the labels before the page
                    // is closed.
                    UpdateSongControls ();

                    // The page is closed with PopModalAsync on iOS and PopAsync elsewhere, so it
                    // must have been shown the same way on each platform.
                    if (Device.OS == TargetPlatform.iOS) {
                        Navigation.PopModalAsync ();
                    } else {
                        Navigation.PopAsync ();   
                    }
                }
            };
            doneBtn.GestureRecognizers.Add (doneBtnEvent);
            AbsoluteLayout.SetLayoutFlags (doneBtn, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds (doneBtn, new Rectangle (0.01f, 0.10f, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            navigationLayout.Children.Add (doneBtn);

            editSongLayout = new AbsoluteLayout ();
            var editSongLayoutEvent = new TapGestureRecognizer ();
            editSongLayoutEvent.Tapped += (s, e) => {
                if (editSongLayout.IsEnabled) {
                    editSongLayout.IsEnabled = false;
                    App.PlaySoundEffect ("btn_press");

                    Analytics.LogEvent("SongsEdited");

                    //Stop playing the song otherwise when we try to delete it, we can't because it's still playing.
                    StopSong ();

                    //Delete the song from the internal directory, otherwise there will be two saved.
                    Config.DeleteSongFile(currentComposition);

                    // The cover strip should stay where it is when the composer returns; only the
                    // current song's data is reloaded.
                    shouldScrollToSongOnAppear = false;
                    shouldRefreshCurrentSongOnAppear = true;

                    // ComposerPage receives the same Composition object, which is why
                    // RefreshCurrentSong can read the edited values straight from the list.
                    Navigation.PushAsync(new ComposerPage(currentComposition));
                }
            };
            editSongLayout.GestureRecognizers.Add (editSongLayoutEvent);

            var editSongLayoutBackground = new ResizableImage ();
            editSongLayoutBackground.CapWidth = 32;
            editSongLayoutBackground.Source = ImageSource.FromFile ("btn_purple_pill");
            editSongLayoutBackground.Aspect = Aspect.Fill;
            editSongLayout.Children.Add (editSongLayoutBackground, new Rectangle (0f, 0f, 1f, 1f), AbsoluteLayoutFlags.All);

            var editSongLabel = new CustomFontLabel ();
            editSongLabel.FontName = "LegoBFF";
            editSongLabel.Text = L10n.Localize ("EditSong");
            editSongLabel.TextColor = Color.White;
            editSongLabel.FontSize = 24;
            editSongLabel.YAlign = TextAlignment.Center;
            editSongLayout.Children.Add (editSongLabel, new Rectangle (0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            // Keeps the pill 16 points wider than the label on each side, whatever the localized
            // text length is.
            editSongLabel.SizeChanged += (object sender, EventArgs e) => {
                editSongLayout.WidthRequest = editSongLabel.Width + 32;
            };

            navigationLayout.Children.Add (editSongLayout, new Rectangle (0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            pageLayout.Children.Add (navigationLayout, new Rectangle (0, 0, 1f, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.WidthProportional);


            //ALBUM COVERS

            albumScrollView = new PagedScrollView ();
            // The adapter is given the same list, so DeleteSong has to remove the entry from both
            // the adapter and the list.
            albumScrollView.Adapter = new CoversAdapter (albumScrollView, compositions);
            albumScrollView.Padding = 0.15f;
            albumScrollView.SetHeightRequest (40, Resource.Dimension.cover_size);
            // Places the cover strip below the navigation bar at full screen width. The handler
            // added further down repeats this step and also positions the title.
            albumScrollView.SizeChanged += (object sender, EventArgs e) => {
                AbsoluteLayout.SetLayoutBounds (albumScrollView, new Rectangle (0f, navigationLayout.Height + verticalPadding, App.ScreenSize.Width, albumScrollView.Height));
            };
            // Swiping to another cover updates the shared index, stops any playing song, and shows
            // the new song's labels and button states.
            albumScrollView.OnPageSelected = (index) => {
                homePage.playlistIndex = index;
                StopSong ();
                UpdateSongControls ();
            };

            // Finds where the starting song sits so that the controls and the cover strip begin
            // there.
            for (var i = 0; i < compositions.Count; i++) {
                var c = compositions[i];
                if (currentComposition == c) {
                    homePage.playlistIndex = i;

                    // No scroll is queued for index 0.
                    if (i > 0) {
                        shouldScrollToSongOnAppear = true;
                        indexToScrollToOnAppear = i;
                    }

                    break;
                }
            }

            pageLayout.Children.Add (albumScrollView);


            //TITLE & AUTHOR

            titleLabel = new CustomFontLabel ();
            titleLabel.FontName = "LegoBFF";
            titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
            titleLabel.XAlign = TextAlignment.Center;
            titleLabel.FontSize = 28;
            titleLabel.TextColor = Color.White;
            titleLabel.Text = currentComposition.songTitle;
            pageLayout.Children.Add (titleLabel);
            authorLabel = new CustomFontLabel ();
            authorLabel.FontName = "SansaSoftStd-Normal";
            authorLabel.LineBreakMode = LineBreakMode.TailTruncation;
            authorLabel.XAlign = TextAlignment.Center;
            authorLabel.FontSize = 18;
            authorLabel.TextColor = Color.White;
            authorLabel.Text = currentComposition.songAuthor;
            pageLayout.Children.Add (authorLabel);

            albumScrollView.SizeChanged += (object sender, EventArgs e) => {
                AbsoluteLayout.SetLayoutBounds (albumScrollView, new Rectangle (0f, navigationLayout.Height + verticalPadding, App.ScreenSize.Width, albumScrollView.Height));
                // The title is centred horizontally at 75% of the screen width, placed just under
                // the covers. Its Y is absolute because only the X flag is proportional.
                AbsoluteLayout.SetLayoutFlags (titleLabel, AbsoluteLayoutFlags.XProportional);
                AbsoluteLayout.SetLayoutBounds (titleLabel, new Rectangle (0.5, albumScrollView.Y + albumScrollView.Height + verticalPadding, App.ScreenSize.Width * 0.75, AbsoluteLayout.AutoSize));
            };

            // The author label is chained under the title, so it moves again whenever the title's
            // size changes.
            titleLabel.SizeChanged += (object sender, EventArgs e) => {
                AbsoluteLayout.SetLayoutFlags (authorLabel, AbsoluteLayoutFlags.XProportional);
                AbsoluteLayout.SetLayoutBounds (authorLabel, new Rectangle (0.5, titleLabel.Y + titleLabel.Height, App.ScreenSize.Width * 0.75, AbsoluteLayout.AutoSize));
            };


            //BOTTOM

            bottomLayout = new AbsoluteLayout ();
            bottomLayout.Padding = 8;

            deleteBtn = new Image ();
            deleteBtn.Source = ImageSource.FromFile ("icon_delete_song");
            var deleteBtnEvent = new TapGestureRecognizer ();
            deleteBtnEvent.Tapped += (s, e) => {
                // Checks the page's IsEnabled instead of the button's own. DeleteSong turns it off
                // while it works, so a second tap during a deletion is ignored.
                if (IsEnabled) {
                    App.PlaySoundEffect ("btn_press");

                    //Stop playing the song otherwise when we try to delete it, we can't because it's still playing.
                    StopSong ();

                    DeleteSong();
                }
            };
            deleteBtn.GestureRecognizers.Add (deleteBtnEvent);
            bottomLayout.Children.Add (deleteBtn, new Rectangle (0.01f, 0.99f, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            var mainPlayerLayout = new RelativeLayout ();

            previousBtn = new Image ();
            previousBtn.Source = ImageSource.FromFile ("icon_song_detail_previous");
            var previousBtnEvent = new TapGestureRecognizer ();
            previousBtnEvent.Tapped += (s, e) => {
                    // Opacity works as the enabled state here: 1 means usable and 0.5 means dimmed
                    // at the start of the list.
                    if (previousBtn.Opacity == 1) {
                        App.PlaySoundEffect ("btn_press");
                        PlayPreviousSong();
                    }
                };
            previousBtn.GestureRecognizers.Add (previousBtnEvent);
            mainPlayerLayout.Children.Add (previousBtn, 
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => {
                    // Centres the button vertically. The value depends on its own Height, which is
                    // only known after layout.
                    return parent.Height / 2 - previousBtn.Height / 2;
                }));
            // The relative constraints read Height, so the layout is forced to run again once a
            // height becomes known; without this the buttons would stay at their first, unsized
            // positions.
            UpdateConstraintsBasedOnHeight (mainPlayerLayout, previousBtn);

            playBtn = new Image ();
            playBtn.Source = ImageSource.FromFile ("btn_play");
            var playBtnEvent = new TapGestureRecognizer ();
            // The page stays disabled while playback starts. PlaySongAtIndex contains no await, so
            // the page is enabled again as soon as Play has been called.
            playBtnEvent.Tapped += async (a, b) => {
                if (IsEnabled) {
                    IsEnabled = false;
                    App.PlaySoundEffect ("btn_press");
                    await PlaySongAtIndex(homePage.playlistIndex);
                    IsEnabled = true;
                }
            };
            playBtn.GestureRecognizers.Add (playBtnEvent);
            mainPlayerLayout.Children.Add (playBtn, 
                Constraint.RelativeToView (previousBtn, (parent, view) => {
                    return view.X + view.Width + 16;
                }),
                Constraint.RelativeToParent((parent) => {
                    return parent.Height / 2 - playBtn.Height / 2;
                }));
            UpdateConstraintsBasedOnHeight (mainPlayerLayout, playBtn);


            stopBtn = new Image ();
            stopBtn.Source = ImageSource.FromFile ("btn_stop");
            var stopBtnEvent = new TapGestureRecognizer ();
            stopBtnEvent.Tapped += (s, e) => {
                App.PlaySoundEffect ("btn_press");
                StopSong ();
                UpdateSongControls ();
            };
            stopBtn.GestureRecognizers.Add (stopBtnEvent);
            // Stop takes exactly the same spot as play; only one of the two is visible at a time,
            // toggled by PlaySongAtIndex, StopSong and UpdateSongControls.
            mainPlayerLayout.Children.Add (stopBtn, 
                Constraint.RelativeToView (previousBtn, (parent, view) => {
                    return view.X + view.Width + 16;
                }),
                Constraint.RelativeToParent((parent) => {
                    return parent.Height / 2 - stopBtn.Height / 2;
                }));
            UpdateConstraintsBasedOnHeight (mainPlayerLayout, stopBtn);

            nextBtn = new Image ();
            nextBtn.Source = ImageSource.FromFile ("icon_song_detail_next");
            var nextBtnEvent = new TapGestureRecognizer ();
            nextBtnEvent.Tapped += (s, e) => {
                // Ignores taps while the button is dimmed at the end of the list.
                if (nextBtn.Opacity == 1) {
                    App.PlaySoundEffect ("btn_press");
                    PlayNextSong();
                }
            };
            nextBtn.GestureRecognizers.Add (nextBtnEvent);
            // Placed to the right of playBtn, which is the same spot stopBtn uses, so the row
            // lines up whichever of the two is showing.
            mainPlayerLayout.Children.Add (nextBtn, 
                Constraint.RelativeToView (playBtn, (parent, view) => {
                    return view.X + view.Width + 16;
                }),
                Constraint.RelativeToParent((parent) => {
                    return parent.Height / 2 - nextBtn.Height / 2;
                }));
            UpdateConstraintsBasedOnHeight (mainPlayerLayout, nextBtn);

            bottomLayout.Children.Add (mainPlayerLayout, new Rectangle (0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            downloadBtn = new Image ();
            downloadBtn.Source = ImageSource.FromFile ("icon_song_detail_download");
            var downloadBtnEvent = new TapGestureRecognizer ();
            downloadBtnEvent.Tapped += async (s, e) => {
                if (IsEnabled) {
                    IsEnabled = false;
                    App.PlaySoundEffect ("btn_press");
                    Analytics.LogEvent("SongsDownloaded");

                    // bottomLayout starts at x 0 and spans the full width, so the button's X is
                    // also its page X. Combined with bottomLayout's Y, this gives an on-screen
                    // anchor near the button for ShareSong.
                    var buttonRectangle = new Rectangle (downloadBtn.X, bottomLayout.Y, downloadBtn.Width, downloadBtn.Height);
                    // The shared song is named after the title shown on screen, which
                    // UpdateSongControls and RefreshCurrentSong keep in step with
                    // currentComposition.
                    await AudioSharer.ShareSong (titleLabel.Text, currentComposition, buttonRectangle);
                    IsEnabled = true;
                }
            };
            downloadBtn.GestureRecognizers.Add (downloadBtnEvent);
            bottomLayout.Children.Add (downloadBtn, new Rectangle (0.99f, 0.99f, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            // Pins the bottom bar to the bottom edge (Y proportional 1) at full width.
            pageLayout.Children.Add (bottomLayout, new Rectangle (0f, 1, 1f, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            //SONG SLIDER

            songSlider = new CustomSlider ();
            // The slider works in fractions from 0 to 1, which matches ProgressPercentage and
            // SeekTo. It stays disabled until a song plays.
            songSlider.Minimum = 0;
            songSlider.Maximum = 1;
            songSlider.IsEnabled = false;
            // Pauses the timer while the thumb is dragged so the next tick does not snap it back.
            // progressTimer is assigned further down, which is fine because this handler only runs
            // after construction.
            songSlider.SliderTouchDown += (a, b) => {
                progressTimer.Stop();
            };
            songSlider.SliderTouchUp += (a, b) => {
                progressTimer.Start ();
                // Seeking happens only while playing. When stopped, the restarted timer's next
                // tick resets the value from ProgressPercentage.
                if (homePage.audioPlayer.IsPlaying ()) {
                    homePage.audioPlayer.SeekTo (songSlider.Value);
                }
            };
            songSlider.WidthRequest = App.ScreenSize.Width * 0.9;
            pageLayout.Children.Add (songSlider);

            bottomLayout.SizeChanged += (object sender, EventArgs e) => {
                AbsoluteLayout.SetLayoutFlags (songSlider, AbsoluteLayoutFlags.XProportional);
                // Keeps the slider 32 points above the bottom bar, centred horizontally.
                AbsoluteLayout.SetLayoutBounds (songSlider, new Rectangle (0.5, bottomLayout.Y - 32, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            };


            progressTimer = new Timer (500);
            progressTimer.AutoReset = true;
            progressTimer.Elapsed += (object sender, ElapsedEventArgs e) => {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the UI updates
                // are sent to the main thread.
                Device.BeginInvokeOnMainThread(() => {
                    songSlider.Value = homePage.audioPlayer.ProgressPercentage();
                    // When the player reports it is no longer playing, for example at the end of a
                    // song, polling stops and the play button comes back.
                    if (!homePage.audioPlayer.IsPlaying()) {
                        progressTimer.Stop();
                        UpdateSongControls ();
                    }
                });
            };

            // Sets the initial labels, the dimmed arrows and the visibility of the edit, delete
            // and download controls for the starting song.
            UpdateSongControls ();

            Content = pageLayout;

            // Stops playback when App sends "OnSleep"; StopSong also resets the controls.
            MessagingCenter.Subscribe<App> (this, "OnSleep", (sender) => {
                StopSong();
            });
        }

        /// <summary>
        /// Hooks a view's Height changes to a forced layout of its RelativeLayout. It is static
        /// because it uses only its arguments.
        /// </summary>
        static void UpdateConstraintsBasedOnHeight (RelativeLayout layout, View view)
        {
            view.PropertyChanged += (sender, e) => {
                if (e.PropertyName == "Height") {
                    layout.ForceLayout();
                }
            };
        }

        /// <summary>
        /// Runs when the page is first shown and again after ComposerPage is closed. It re-enables
        /// the two navigation controls that disable themselves when tapped.
        /// </summary>
        protected async override void OnAppearing ()
        {
            base.OnAppearing ();

            doneBtn.IsEnabled = true;
            editSongLayout.IsEnabled = true;

            if (shouldScrollToSongOnAppear) {
                // The scroll finishes before the flag is cleared, so it happens only on the first
                // appearance.
                await albumScrollView.ScrollToIndex (indexToScrollToOnAppear, animated: true);
                shouldScrollToSongOnAppear = false;
            }

            if (shouldRefreshCurrentSongOnAppear) {
                RefreshCurrentSong ();
                shouldRefreshCurrentSongOnAppear = false;
            }
            
            // Re-reads the song at the shared index, since the home page or a swipe may have
            // changed it while the page was hidden.
            currentComposition = compositions [homePage.playlistIndex];
            UpdateSongControls ();
        }

        /// <summary>
        /// Asks for confirmation first; answering No leaves everything unchanged.
        /// </summary>
        async void DeleteSong ()
        {
            bool delete = await DisplayAlert (L10n.Localize ("DeleteSong") + "?", null, L10n.Localize ("Yes"), L10n.Localize ("No"));
            if (delete)
            {
                // Songs that are mission rewards are never deleted here. UpdateSongControls also
                // hides the delete button for them.
                if (currentComposition.IsMissionReward ()) {
                    IsEnabled = true;
                    return;
                }

                IsEnabled = false;

                // The identifier is removed from the playlist and saved before the composition
                // itself is deleted.
                var compositionIdentifier = currentComposition.identifier;
                playlist.identifiers.Remove(compositionIdentifier);
                playlist.Save ();
                currentComposition.Delete ();

                // Deleting the only song empties the list and closes the page, using the same
                // platform-specific pop as the close button.
                if (compositions.Count == 1) {
                    compositions.Remove (currentComposition);

                    if (Device.OS == TargetPlatform.iOS) {
                        await Navigation.PopModalAsync ();
                    } else {
                        await Navigation.PopAsync ();   
                    }
                } else {
                    // Kept in a local because the scroll below can raise OnPageSelected, whose
                    // UpdateSongControls reassigns currentComposition.
                    var originalCurrentComposition = currentComposition;
                    (albumScrollView.Adapter as CoversAdapter).RemoveAt (homePage.playlistIndex);
                    await albumScrollView.ScrollToIndex (0, animated: true);
                    compositions.Remove (originalCurrentComposition);
                    
                    // Always returns to the first cover. Example: deleting index 3 of 5 songs
                    // leaves 4 songs and shows index 0.
                    homePage.playlistIndex = 0;
                    currentComposition = compositions [homePage.playlistIndex];
                    
                    UpdateSongControls ();
                }

                IsEnabled = true;
            }
        }

        /// <summary>
        /// Starts playback of the song at aIndex and switches play to stop. aIndex must be a valid
        /// index into compositions.
        /// </summary>
        async Task PlaySongAtIndex (int aIndex)
        {
            //It is thread critical to set the currentComposition FIRST
            currentComposition = compositions [aIndex];

            // Every play logs this event, plus one of the two type-specific events below.
            Analytics.LogEvent("PlaylistSongPlayed");

            if (currentComposition.IsMissionReward()) {
                Analytics.LogEvent("FriendsSongsPlayed", "FriendSongTitle", currentComposition.songTitle);
            } else {
                Analytics.LogEvent("SongsPlayed");
            }

            // The slider and the timer are turned on before Play; the timer then polls the player
            // every 500 ms.
            songSlider.IsEnabled = true;
            progressTimer.Start();
            homePage.audioPlayer.Play (currentComposition);
            playBtn.IsVisible = false;
            stopBtn.IsVisible = true;
        }

        /// <summary>
        /// Moves the selection one cover back and scrolls to it. The index is clamped at 0, so from
        /// index 1 it goes to 0 and the previous arrow is dimmed.
        /// </summary>
        async void PlayPreviousSong ()
        {
            if (previousBtn.Opacity == 0.5) {
                return;
            }

            var newIndex = homePage.playlistIndex;
            newIndex--;
            if (newIndex <= 0) {
                newIndex = 0;
            }

            homePage.playlistIndex = newIndex;
            currentComposition = compositions [newIndex];
            // The shared index and currentComposition are set before the scroll, so any
            // page-selected callback reads the new position.
            await albumScrollView.ScrollToIndex (newIndex, animated: true);
            previousBtn.Opacity = 1;
            nextBtn.Opacity = 1;

            if (newIndex <= 0) {
                previousBtn.Opacity = 0.5;
                nextBtn.Opacity = 1;
            }
        }

        /// <summary>
        /// Moves the selection one cover forward, clamped to the last index. Example: with 4 songs
        /// at index 2 it goes to 3, and the next arrow is dimmed.
        /// </summary>
        async void PlayNextSong ()
        {
            if (nextBtn.Opacity == 0.5) {
                return;
            }

            var newIndex = homePage.playlistIndex;
            newIndex++;
            if (newIndex >= compositions.Count - 1) {
                newIndex = compositions.Count - 1;
            }

            homePage.playlistIndex = newIndex;
            currentComposition = compositions [newIndex];
            await albumScrollView.ScrollToIndex (newIndex, animated: true);
            previousBtn.Opacity = 1;
            nextBtn.Opacity = 1;

            if (newIndex == compositions.Count - 1) {
                previousBtn.Opacity = 1;
                nextBtn.Opacity = 0.5;
            }
        }

        /// <summary>
        /// The player and the timer are stopped only if something is playing, but the slider and
        /// play/stop buttons are always reset, so it is also used just to clear the controls.
        /// </summary>
        void StopSong ()
        {
            if (homePage.audioPlayer.IsPlaying ()) {
                progressTimer.Stop ();
                homePage.audioPlayer.Stop ();
            }
            songSlider.Value = 0;
            songSlider.IsEnabled = false;
            playBtn.IsVisible = true;
            stopBtn.IsVisible = false;
        }

        /// <summary>
        /// Rebuilds every control from the shared index. Example: with 3 songs at index 2, the
        /// previous arrow is at 1 and the next arrow at 0.5; with a single song both are 0.5.
        /// </summary>
        void UpdateSongControls ()
        {
            songSlider.Value = 0;
            songSlider.IsEnabled = false;
            playBtn.IsVisible = true;
            stopBtn.IsVisible = false;
            previousBtn.Opacity = 1;
            nextBtn.Opacity = 1;
            nextBtn.IsEnabled = true;

            if (compositions.Count > 1) {
                if (homePage.playlistIndex == 0) {
                    previousBtn.Opacity = 0.5;
                }
                if (homePage.playlistIndex >= compositions.Count - 1) {
                    nextBtn.Opacity = 0.5;
                }
            } else {
                previousBtn.Opacity = 0.5;
                nextBtn.Opacity = 0.5;
            }

            // With an empty list the labels keep their last text, because the list cannot be
            // indexed.
            if (compositions.Count > 0) {
                currentComposition = compositions [homePage.playlistIndex];
                titleLabel.Text = currentComposition.songTitle;
                authorLabel.Text = currentComposition.songAuthor;

                var isMissionReward = currentComposition.IsMissionReward ();

                // Mission-reward songs hide edit, delete and download, leaving only playback
                // controls.
                editSongLayout.IsVisible = !isMissionReward;
                deleteBtn.IsVisible = !isMissionReward;
                downloadBtn.IsVisible = !isMissionReward;
            }
        }

        /// <summary>
        /// Replaces the adapter's entry at the current index so the cover and labels show the
        /// values changed in ComposerPage.
        /// </summary>
        void RefreshCurrentSong ()
        {
            currentComposition = compositions [homePage.playlistIndex];
            (albumScrollView.Adapter as CoversAdapter).Set (homePage.playlistIndex, currentComposition);
            titleLabel.Text = currentComposition.songTitle;
            authorLabel.Text = currentComposition.songAuthor;
        }
    }
}
