/*
 * Builds and drives a song composing screen with seven instrument track decks (Record, Bass,
 * Chorus, Drums, Guitar, Keyboard, Strings) stacked in a scroll view under a navigation bar of
 * back, play, stop and next buttons. Loops placed on the decks are gathered into the composition's
 * tracks dictionary by BuildSong, which SaveSong, playback and recording all depend on before they
 * act. Playback hands the composition to an AudioPlayer and polls its progress on a timer, locking
 * every deck until it stops. Three timers share the page: one wiggles a loop to prompt an idle
 * user, one delays the first-time tutorial, and one reports playback progress. The page's
 * IsEnabled flag serves as a busy guard, cleared by a tap and set again when the action ends or
 * the page reappears.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Xamarin.Forms;
using Newtonsoft.Json;
using MusicMaker;
using MusicMaker.Model;
using MusicMaker.Abstractions;
using System.Threading.Tasks;

namespace MusicMaker
{		
	public class ComposerPage : ContentPage
	{	
		/// <summary>
		/// Kept equal to the navigation bar's current height through its SizeChanged handler, so it
		/// only holds a real value once layout has run.
		/// </summary>
		public double navigationBarHeight;

		private Image backBtn;
		private Image playBtn, stopBtn;
		private Image nextBtn;
	
		private AbsoluteLayout pageLayout;
		private StackLayout instrumentStack;
		private CustomScrollView instrumentScrollView;
		/// <summary>
		/// The decks are added to instrumentStack in this order, so child index 0 is Record, 1
		/// Bass, 2 Chorus and so on up to 6 Strings; WiggleRandomTrackLoop selects decks by these
		/// indexes.
		/// </summary>
		private InstrumentTrackDeck recordTrack, bassTrack, chorusTrack, drumsTrack, guitarTrack, keyboardTrack, stringsTrack;
        public AudioPlayer audioPlayer;

        private Composition currentComposition = null;
        private Mission currentMission = null;

        /// <summary>
        /// Created anew on each play by SongWillPlay and closed by SongWillStop; it fires every 500
        /// ms while a song plays.
        /// </summary>
        private Timer progressTimer;
        /// <summary>
        /// Exists only while the page is shown: created in OnAppearing, closed and set to null in
        /// OnDisappearing, and paused during playback or app sleep.
        /// </summary>
        private Timer wiggleTimer;
        /// <summary>
        /// One-shot timer that shows the instrument drawer tutorial after 5 seconds; null whenever
        /// no tutorial is pending.
        /// </summary>
        private Timer idleTimer;

        public ComposerPage(Composition aComposition, Mission aMission = null)
		{	
            // Setup
            currentComposition = aComposition;
            currentMission = aMission;

            audioPlayer = new AudioPlayer();

            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundImage = Config.GetScreenHeightSpecificImageFilename("bkg_main");

            // Layout Navigation
            pageLayout = new AbsoluteLayout();
            var stackLayout = new StackLayout();
            stackLayout.Spacing = 0;

            AbsoluteLayout navigationLayout = new AbsoluteLayout();
            navigationLayout.SizeChanged += (sender, e) => {
                navigationBarHeight = navigationLayout.Height;
            };
            FullWidthImage navigationBar = new FullWidthImage();
            navigationBar.Filename = Config.GetScreenWidthSpecificImageFilename("bkg_composer_nav");
            navigationBar.Source = ImageSource.FromFile(navigationBar.Filename);
            navigationLayout.Children.Add(navigationBar);

            // The back button is built only after the first launch, so backBtn stays null
            // otherwise and every later use checks it for null.
            if (!Settings.FirstTimeLaunch)
            {
                backBtn = new Image();
                backBtn.Source = ImageSource.FromFile("icon_composer_back");
                var backTapRecognizer = new TapGestureRecognizer();
                backTapRecognizer.Tapped += (s, e) => {
                    // Each tap handler clears IsEnabled before acting, so a second tap arriving
                    // before navigation completes finds the page disabled and does nothing.
                    if (this.IsEnabled == true)
                    {
                        this.IsEnabled = false;

                        App.PlaySoundEffect("btn_press");

                        // The song is saved before the pop so that leaving with the back icon
                        // still keeps the user's work; SaveSong returns without saving when
                        // nothing is placed.
                        SaveSong();
                        this.Navigation.PopAsync();
                    }
                };
                backBtn.GestureRecognizers.Add(backTapRecognizer);
                navigationLayout.Children.Add(backBtn,
                                              new Rectangle(0.02, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);
            }

            nextBtn = new Image();
            nextBtn.Source = ImageSource.FromFile("icon_composer_next");
            TapGestureRecognizer nextTapRecognizer = new TapGestureRecognizer();
            nextTapRecognizer.Tapped += async (s, e) => {
                if (this.IsEnabled == true)
                {
                    // On success the page stays disabled while the save page is on top;
                    // OnAppearing sets IsEnabled again when the user comes back.
                    this.IsEnabled = false;

		            App.PlaySoundEffect("btn_press");

                    // Try to save the song that was created, otherwise ask the user to
                    // create a song
                    if (SaveSong())
                    {
						await this.Navigation.PushAsync(new ComposerSaveSongPage(currentComposition, currentMission));
                    }
                    else
                    {
                        // Only the failure path re-enables the page here, since no navigation
                        // happens and nothing else would clear the guard.
                        await DisplayAlert(L10n.Localize("Alertcreateyoursong"), String.Empty, L10n.Localize("Okay"));
                        this.IsEnabled = true;
                    }
                }
            };
            nextBtn.GestureRecognizers.Add(nextTapRecognizer);
            AbsoluteLayout.SetLayoutFlags(nextBtn, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(nextBtn, new Rectangle(0.98, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            navigationLayout.Children.Add(nextBtn);

            playBtn = new Image();
			playBtn.Source = ImageSource.FromFile("btn_play");
			var playTapRecognizer = new TapGestureRecognizer ();
            playTapRecognizer.Tapped += async (s, e) => {
                if (this.IsEnabled == true)
                {
                    this.IsEnabled = false;

                    App.PlaySoundEffect("btn_press");

					Analytics.LogEvent("ComposerSongsPlayed");
					Analytics.LogEvent("SongsPlayed");

                    // An open drawer and a running vocal effect preview are shut first so they do
                    // not overlap the song that is about to start.
                    CloseInstruments();
					recordTrack.StopVoiceEffectPreview();

					if (IsBlankComposition())
					{
						await DisplayAlert("Create your song by recording your own vocals or by dragging instrument tracks.", String.Empty, L10n.Localize("Okay"));
						this.IsEnabled = true;
					}
					else
					{
	                    // BuildSong must run before SongWillPlay because the player reads the
	                    // tracks stored on currentComposition, not the decks themselves.
	                    BuildSong();
	                    SongWillPlay();
					}	
                }
            };
            playBtn.GestureRecognizers.Add(playTapRecognizer);
			navigationLayout.Children.Add(playBtn,
			                              new Rectangle(0.5,0.5, AbsoluteLayout.AutoSize,AbsoluteLayout.AutoSize),
			                              AbsoluteLayoutFlags.PositionProportional);

            // The stop button sits at the same centre position as the play button; playback code
            // shows exactly one of the two at a time.
            stopBtn = new Image();
            stopBtn.Source = ImageSource.FromFile("btn_stop");
            stopBtn.IsVisible = false;
            TapGestureRecognizer stopTapRecognizer = new TapGestureRecognizer();
            // This handler has no IsEnabled check, because the page is still disabled from the
            // play tap while the song runs.
            stopTapRecognizer.Tapped += (s, e) => {
                App.PlaySoundEffect("btn_press");

                StopSong();
            };
            stopBtn.GestureRecognizers.Add(stopTapRecognizer);
            navigationLayout.Children.Add(stopBtn,
                                          new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
                                          AbsoluteLayoutFlags.PositionProportional);

            stackLayout.Children.Add(navigationLayout);

            // Create the song area if a song was not passed in.
            if (currentComposition == null)
            {
                currentComposition = new Composition();             
            }

            instrumentScrollView = new CustomScrollView();
            instrumentStack = new StackLayout();
            instrumentStack.Spacing = 0;

			recordTrack = new InstrumentTrackDeck (App.ScreenSize.Width, "Record", currentComposition);
            bassTrack = new InstrumentTrackDeck(App.ScreenSize.Width, "Bass", currentComposition);
            chorusTrack = new InstrumentTrackDeck(App.ScreenSize.Width, "Chorus", currentComposition);
            drumsTrack = new InstrumentTrackDeck(App.ScreenSize.Width, "Drums", currentComposition);
            guitarTrack = new InstrumentTrackDeck(App.ScreenSize.Width, "Guitar", currentComposition);
            keyboardTrack = new InstrumentTrackDeck(App.ScreenSize.Width, "Keyboard", currentComposition);
            stringsTrack = new InstrumentTrackDeck(App.ScreenSize.Width, "Strings", currentComposition);
                
			instrumentStack.Children.Add(recordTrack);
            instrumentStack.Children.Add(bassTrack);
            instrumentStack.Children.Add(chorusTrack);
            instrumentStack.Children.Add(drumsTrack);
            instrumentStack.Children.Add(guitarTrack);
            instrumentStack.Children.Add(keyboardTrack);
            instrumentStack.Children.Add(stringsTrack);

            instrumentScrollView.Content = instrumentStack;

			stackLayout.Children.Add(instrumentScrollView);
            
            // Add main layout to the page.
			pageLayout.Children.Add(stackLayout,new Rectangle(0,0,1,1),AbsoluteLayoutFlags.All);
            
            // Load track loops that need to be displayed on tracks
            LoadSong();

            // Finalize layout
            this.Content = pageLayout;

            // On sleep the wiggle timer is paused at once, while closing drawers and stopping the
            // song are posted to the main thread because they touch views.
            MessagingCenter.Subscribe<App>(this, "OnSleep", (sender) =>
            {
                if (wiggleTimer != null) wiggleTimer.Stop();

                Device.BeginInvokeOnMainThread(() =>
                {
                    CloseInstruments();
					StopSong();
                });
            });

            // Resuming restarts the wiggle timer if the page still holds one and lifts the busy
            // guard in case a tap disabled the page before sleep.
            MessagingCenter.Subscribe<App>(this, "OnResume", (sender) =>
            {
                if (wiggleTimer != null) wiggleTimer.Start();

                this.IsEnabled = true;
            });
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

			Analytics.LogEvent("ComposerVisited");
			Analytics.StartTimedEvent("ComposerTime");

            this.IsEnabled = true;

            // The null check keeps repeated appearances from stacking timers; OnDisappearing nulls
            // the field so a fresh timer is made on the next visit.
            if (wiggleTimer == null)
            {
				wiggleTimer = new Timer(2000);
                wiggleTimer.AutoReset = true;
                wiggleTimer.Elapsed += (sender, e) =>
                {
                    // Timer Elapsed events run off the UI thread, so the wiggle is posted to the
                    // main thread before it touches any view.
                    Device.BeginInvokeOnMainThread(() => { WiggleRandomTrackLoop(); });
                };
                wiggleTimer.Start();
            }

            if (!Settings.FirstTimeLaunch)
            {
                // After the first launch, a splash page still at the root of the stack is removed
                // so that back navigation cannot return to it.
                if (this.Navigation.NavigationStack[0] is SplashPage)
                {
                    this.Navigation.RemovePage(this.Navigation.NavigationStack[0]);
                }
            }

            ShouldShowFirstTimeInstrumentDrawer();
        }

        protected override void OnDisappearing()
        {
            this.IsEnabled = false;

			Analytics.EndTimedEvent("ComposerTime");

            CloseInstruments();
            StopSong();
            // Runs after StopSong so that playback has ended before the composition's song file is
            // deleted.
            Config.DeleteSongFile(currentComposition);

            if (wiggleTimer != null)
            {
                // Timers are closed and nulled rather than just stopped, so none of them can fire
                // into a page that is no longer shown.
                wiggleTimer.Close();
                wiggleTimer = null;
            }

            if (idleTimer != null)
            {
                idleTimer.Close();
                idleTimer = null;
            }

            base.OnDisappearing();
        }

        /// <summary>
        /// Returning true consumes the hardware back press. The first press closes an open drawer,
        /// a later one stops playback, and only when neither applies is the song saved and normal
        /// back navigation allowed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            this.IsEnabled = false;

            if (CloseInstruments())
            {
                this.IsEnabled = true;
                return true;
            }
            if (audioPlayer.IsPlaying())
            {
                // StopSong sets IsEnabled back to true, so this branch needs no explicit re-enable
                // of its own.
                StopSong();
                return true;
            }
            SaveSong();
            return base.OnBackButtonPressed();
        }

        // Wiggle a random track while only a few instrument loops have been placed
        async public void WiggleRandomTrackLoop()
        {
            // Counts loops on the six instrument decks only, leaving out Record; with 2 loops
            // placed a deck still wiggles, while with 3 or more the prompt stops.
            if (bassTrack.LoopCount() + chorusTrack.LoopCount() + drumsTrack.LoopCount() + guitarTrack.LoopCount() + keyboardTrack.LoopCount() + stringsTrack.LoopCount() >= 3)
            {
                return;
            }

            Random r = new Random(DateTime.Now.Millisecond);
            // Next(1, 5) yields 1 through 4, which by the stack order means Bass, Chorus, Drums or
            // Guitar, and the row is 0, 1 or 2.
            int randIndex = r.Next(1, 5);
            int wiggleRow = r.Next(0, 3);

            InstrumentTrackDeck instrumentTrack = instrumentStack.Children[randIndex] as InstrumentTrackDeck;
            await instrumentTrack.Wiggle(wiggleRow);
        }

        // Update Composer UI components to match a stopped song
        public void UpdateUI()
        {
            if (recordTrack.IsPlaying() ||
				bassTrack.IsPlaying() ||
				chorusTrack.IsPlaying() ||
				drumsTrack.IsPlaying() ||
				guitarTrack.IsPlaying() ||
				keyboardTrack.IsPlaying() ||
				stringsTrack.IsPlaying())
			{
                return;
            }
			
            if (backBtn != null) backBtn.IsVisible = true;
            playBtn.IsVisible = true;
            stopBtn.IsVisible = false;
            nextBtn.IsVisible = true;

            // Unlocking only clears each deck's isLocked flag; opacity changed by
            // LockInactiveInstruments is left as it is here.
            UnlockAllInstruments();
        }

        /// <summary>
        /// Returns true when no deck holds a loop. Passing false ignores the Record deck, so a song
        /// holding only vocals counts as blank for the recording helpers.
        /// </summary>
        public bool IsBlankComposition(bool aVoiceTrackIncluded = true)
        {
            if (aVoiceTrackIncluded)
            {
                if (recordTrack.HasLoops()
				|| bassTrack.HasLoops()
				|| chorusTrack.HasLoops()
				|| drumsTrack.HasLoops()
				|| guitarTrack.HasLoops()
				|| keyboardTrack.HasLoops()
				|| stringsTrack.HasLoops()) {
                    return false;
                }
            }
            else
            {
				if (bassTrack.HasLoops()
				|| chorusTrack.HasLoops()
				|| drumsTrack.HasLoops()
				|| guitarTrack.HasLoops()
				|| keyboardTrack.HasLoops()
				|| stringsTrack.HasLoops()) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True hides the back, play and next buttons for the length of a recording, and false
        /// shows them again; the stop button stays hidden in both cases.
        /// </summary>
        public async Task WillRecord(bool aState)
        {
            // Update the composer UI to handle recording
            if (backBtn != null) backBtn.IsVisible = !aState;
            playBtn.IsVisible = !aState;
            stopBtn.IsVisible = false;
            nextBtn.IsVisible = !aState;

			// Prepare the instrument tracks to be played while recording.
			if (aState == true && !IsBlankComposition(false))
			{
				BuildSong(false);
			}
        }

        public void PlaySongWhileRecording()
        {
            // Plays whatever tracks the last BuildSong stored, which after WillRecord(true) means
            // the instrument tracks without vocals.
            if (!IsBlankComposition(false)) {
                audioPlayer.Play(currentComposition);
            }
        }

        private void StopSong()
        {
            SongWillStop();

            UnlockAllInstruments();

            this.IsEnabled = true;
        }

        public void StopSongWhileRecording()
        {
            if (audioPlayer != null) 
            {
                // Volume is put back to full before stopping, so a volume lowered during recording
                // does not carry over into the next normal playback.
                audioPlayer.SetVolume(1.0f);
                audioPlayer.Stop();
            }
        }

        public void SetSongVolumeWhileRecording(float aVolume)
        {
            audioPlayer.SetVolume (aVolume);
        }

        public void LockInactiveInstruments(Instrument aActiveInstrument)
        {
            for (int i = 0; i < instrumentStack.Children.Count; i++)
            {
                InstrumentTrackDeck instrumentTrack = instrumentStack.Children[i] as InstrumentTrackDeck;
                InstrumentTrackDeckLayout instrumentTrackLayout = instrumentTrack.Content as InstrumentTrackDeckLayout;

                // Every deck other than the active one is locked and faded to 15% opacity, so only
                // the active instrument stays usable and fully visible.
                if (instrumentTrack.instrument != aActiveInstrument)
                {
                    instrumentTrack.isLocked = true;
                    instrumentTrackLayout.FadeTo(0.15);
                }
            }
        }

        public void ShouldShowFirstTimeInstrumentDrawer(bool aEnabled = true)
        {
            if (Settings.FirstTimeInstrumentDrawer)
            {
                // Passing false cancels a pending tutorial timer; any other call starts the 5
                // second countdown if none is running, and nothing happens once the tutorial has
                // already been shown.
                if (!aEnabled && idleTimer != null)
                {
                    idleTimer.Close();
                    idleTimer = null;
                }
                else
                {
                    if (idleTimer == null)
                    {
                        idleTimer = new Timer(5000);
                        idleTimer.AutoReset = false;
                        idleTimer.Elapsed += (sender, e) =>
                        {
                            Device.BeginInvokeOnMainThread(() => { ShowFirstTimeInstrumentDrawerTutorial(); });
                        };
                        idleTimer.Start();
                    }
                }
            }
        }

        public void ShowFirstTimeInstrumentDrawerTutorial()
        {
            if (Settings.FirstTimeInstrumentDrawer)
            {
                // This method can also be reached directly, so a pending timer is cancelled here
                // to keep the tutorial from opening a second time.
                if (idleTimer != null)
                {
                    idleTimer.Close();
                    idleTimer = null;
                }

                TutorialVideoView tutorialInstrumentView = new TutorialVideoView(L10n.Localize("CreateYourSong"), "Create_Your_Song.mp4");
                tutorialInstrumentView.OnClick = async (v) =>
                {
                    await v.FadeTo(0, 250, Easing.CubicInOut);
                    this.pageLayout.Children.Remove(v);
                };
                // The overlay covers the whole page and fades out for 250 ms on click before it is
                // removed.
                pageLayout.Children.Add (tutorialInstrumentView,new Rectangle(0,0,1,1),AbsoluteLayoutFlags.All);   

                // The flag is cleared as soon as the overlay is added, so this tutorial is shown
                // at most once, even if the user never clicks it.
                Settings.FirstTimeInstrumentDrawer = false;
            }
        }

        public void ShowFirstTimeVoiceDrawerTutorial()
        {
            if (Settings.FirstTimeVoiceDrawer)
            {
                TutorialVideoView tutorialVoiceView = new TutorialVideoView(L10n.Localize("RecordYourVocals"), "Record_Your_Vocals.mp4");
				// Clicking the video overlay fades it out, removes it and fades in a record
				// tutorial view in its place.
				tutorialVoiceView.OnClick = async (v) =>
                {
                    await v.FadeTo(0, 250, Easing.CubicInOut);
                    this.pageLayout.Children.Remove(v);

                    TutorialRecordView tutorialRecordView = new TutorialRecordView();
                    tutorialRecordView.Opacity = 0;

					pageLayout.Children.Add (tutorialRecordView,new Rectangle(0,0,1,1),AbsoluteLayoutFlags.All);   
                    await tutorialRecordView.FadeTo(1, 250, Easing.CubicInOut);

                    // The finishing handler is attached only after the record view has fully faded
                    // in.
                    tutorialRecordView.OnClick = FinishFirstTimeVoiceDrawerTutorial;
                };
				pageLayout.Children.Add (tutorialVoiceView,new Rectangle(0,0,1,1),AbsoluteLayoutFlags.All);   

                Settings.FirstTimeVoiceDrawer = false;
            }
        }

        async private void FinishFirstTimeVoiceDrawerTutorial(TutorialRecordView v)
        {
            await v.FadeTo(0, 250, Easing.CubicInOut);
			pageLayout.Children.Remove(v);
            // Once the vocal tutorials finish, the idle countdown for the instrument tutorial
            // starts, so the two tutorials run one after the other instead of at the same time.
            ShouldShowFirstTimeInstrumentDrawer();
        }

        private bool CloseInstruments()
        {
            // Stops at the first expanded deck and collapses just that one, returning true; false
            // means every deck was already collapsed.
            foreach (View trackView in instrumentStack.Children)
            {
                InstrumentTrackDeck instrumentTrack = trackView as InstrumentTrackDeck;
                if (instrumentTrack.IsExpanded)
                {
                    instrumentTrack.OnTrackTapped(false);
                    return true;
                }
            }

            return false;
        }
			
        private void LoadSong()
        {
            // A new Composition has null tracks and loads nothing. Otherwise each of the seven
            // deck names is read by indexer, so all seven keys are expected to be present.
            if (currentComposition.tracks != null)
            {
                recordTrack.SetTrackLoops(currentComposition.tracks["Record"]);
                bassTrack.SetTrackLoops(currentComposition.tracks["Bass"]);
                chorusTrack.SetTrackLoops(currentComposition.tracks["Chorus"]);
                drumsTrack.SetTrackLoops(currentComposition.tracks["Drums"]);
                guitarTrack.SetTrackLoops(currentComposition.tracks["Guitar"]);
                keyboardTrack.SetTrackLoops(currentComposition.tracks["Keyboard"]);
                stringsTrack.SetTrackLoops(currentComposition.tracks["Strings"]);
            }
        }

        private void BuildSong(bool aVoiceTrackIncluded = true)
        {
			// A fresh dictionary replaces the composition's tracks each time, so loops taken off a
			// deck since the last build do not linger in the song.
			var trackLoops = new Dictionary<string, Track>();

			if(aVoiceTrackIncluded)
				trackLoops.Add("Record", recordTrack.GetLoopsTrack());
			
            trackLoops.Add("Bass", bassTrack.GetLoopsTrack());
            trackLoops.Add("Chorus", chorusTrack.GetLoopsTrack());
            trackLoops.Add("Drums", drumsTrack.GetLoopsTrack());
            trackLoops.Add("Guitar", guitarTrack.GetLoopsTrack());
            trackLoops.Add("Keyboard", keyboardTrack.GetLoopsTrack());
            trackLoops.Add("Strings", stringsTrack.GetLoopsTrack());

            if (currentComposition == null)
            {
                currentComposition = new Composition();
            }

            currentComposition.tracks = trackLoops;
        }

        private bool SaveSong()
        {
            // Blank means no deck, Record included, holds a loop; nothing is written in that case
            // and the false result makes the callers show their prompt.
            if (IsBlankComposition())
			{   
				return false;
			}

            // Needed to make sure the tracks get saved to the composition.
            BuildSong();

            // Fill in the song info with some generic default settings before playing/sending.
			if (currentComposition.coverId == null)
			{
				currentComposition.coverId = "1";
			}
			
			if (currentComposition.songAuthor == null)
			{
				currentComposition.songAuthor = L10n.Localize("ByMe");
			}
			
			if (currentComposition.songTitle == null)
			{
				currentComposition.songTitle = L10n.Localize("MySong");
			}
            
            currentComposition.Save();

            // Add it to the playlist if possible.
            Playlist playlist = Playlist.Load();
            if (playlist == null) {
                playlist = new Playlist();
            }
            var identifiers = playlist.identifiers;
            if (identifiers == null) {
                identifiers = new List<string>();
            }
            // New identifiers go in at index 0, placing the newest song first; when the identifier
            // is already listed, the playlist is left as it is and not saved again.
            if (!identifiers.Contains(currentComposition.identifier)) {
                identifiers.Insert(0, currentComposition.identifier);
                playlist.identifiers = identifiers;
                playlist.Save();
            }

			return true;
        }

        private void SongWillPlay()
        {
            audioPlayer.Play(currentComposition);

            if (backBtn != null) backBtn.IsVisible = false;
			playBtn.IsVisible = false;
            stopBtn.IsVisible = true;
            nextBtn.IsVisible = false;

            // Wiggling is paused while a song plays, and SongWillStop starts it again.
            if (wiggleTimer != null) wiggleTimer.Stop();

            LockAllInstruments();
            instrumentScrollView.CanScroll = true;
            // Scrolls back to the top so the decks are in view while progress is shown on them.
            instrumentScrollView.ScrollToAsync(0, 0, true);
 
            progressTimer = new Timer(500);
            progressTimer.AutoReset = true;
            progressTimer.Elapsed += (sender, e) =>
            {
                if (audioPlayer.IsPlaying())
                {
                    // Progress is read on the timer's thread and only the view updates are posted
                    // to the main thread.
                    double progress = audioPlayer.Progress();
                    Device.BeginInvokeOnMainThread(() => 
                    {
                        recordTrack.UpdateTrackProgress(progress);
                        bassTrack.UpdateTrackProgress(progress);
                        chorusTrack.UpdateTrackProgress(progress);
                        drumsTrack.UpdateTrackProgress(progress);
                        guitarTrack.UpdateTrackProgress(progress);
						keyboardTrack.UpdateTrackProgress(progress);
                        stringsTrack.UpdateTrackProgress(progress);
                    });
                }
                else
                {
                    // When the player finishes on its own, the next tick finds it stopped and
                    // posts StopSong, which restores the controls and closes this timer.
                    Device.BeginInvokeOnMainThread(() => { StopSong(); });
                }
            };
            progressTimer.Start();
        }

        private void SongWillStop()
        {
            // Stop is called only when the player reports that it is playing, so this method is
            // also used after a song has already ended by itself.
            if (audioPlayer != null && audioPlayer.IsPlaying())
            {
                audioPlayer.Stop();
            }
            
            if (progressTimer != null)
            {
                progressTimer.Stop();
                progressTimer.Close();
            }

			recordTrack.Stop();
			bassTrack.Stop();
			chorusTrack.Stop();
			drumsTrack.Stop();
            guitarTrack.Stop();
			keyboardTrack.Stop();
			stringsTrack.Stop();

            if (backBtn != null) backBtn.IsVisible = true;
			playBtn.IsVisible = true;
            stopBtn.IsVisible = false;
            nextBtn.IsVisible = true;

            // This resumes the wiggle prompt paused by SongWillPlay or by app sleep, as long as
            // the page is still shown.
            if (wiggleTimer != null) wiggleTimer.Start();
        }

        private void LockAllInstruments()
        {
            for (int i = 0; i < instrumentStack.Children.Count; i++)
            {
                InstrumentTrackDeck instrumentTrack = instrumentStack.Children[i] as InstrumentTrackDeck;
                InstrumentTrackDeckLayout instrumentTrackLayout = instrumentTrack.Content as InstrumentTrackDeckLayout;

                // A deck whose layout height differs from the default block size is taken to be
                // open: every child after index 0 is removed, the layout is shrunk to the
                // collapsed height, and its loops' delete buttons are hidden.
                if (instrumentTrackLayout.Height != InstrumentTrackLoop.defaultBlockSize)
                {
                    while (instrumentTrackLayout.Children.Count > 1)
                    {
                        instrumentTrackLayout.Children.RemoveAt(1);
                    }
                    instrumentTrackLayout.HeightRequest = InstrumentTrackDeck.collapsedHeight;

                    foreach (InstrumentTrackLoop loop in instrumentTrack.trackLoopsLayout.Children)
                    {
                        loop.SetDeleteButton(false);
                    }
                }

                // Opacity is set back to full here, which undoes any fading left by
                // LockInactiveInstruments before playback starts.
                instrumentTrackLayout.Opacity = 1f;
                instrumentTrack.isLocked = true;
            }
        }

        private void UnlockAllInstruments()
        {
            for (int i = 0; i < instrumentStack.Children.Count; i++)
            {
                InstrumentTrackDeck instrumentTrack = instrumentStack.Children[i] as InstrumentTrackDeck;
                instrumentTrack.isLocked = false;
            }
        }
	}
}
