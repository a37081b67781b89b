/*
 * A mini player strip docked at the bottom of HomePage that plays the page's compositions in
 * playlist order and shows playback state in its buttons. Taps on previous, play, stop and next
 * call the step methods, PlaySongAtIndex and Stop, which read and write homePage.playlistIndex and
 * drive homePage.audioPlayer. While a song runs, a half-second timer polls the audio player and
 * resets the controls once playback ends; IsPlaying reports that timer rather than the player. The
 * strip is shown by moving its bounds up to the bottom edge and hidden by moving its top to the
 * screen height. OnSleep and OnResume messages control whether new songs may start.
 */
using System;
using System.Timers;

using Xamarin.Forms;

namespace MusicMaker
{
    public class MiniPlayer : AbsoluteLayout
    {
        Image miniPlayerSongCover, previousBtn, playBtn, stopBtn, nextBtn;
        HomePage homePage;
        /// <summary>
        /// Runs only while a song is playing; its Enabled state is what IsPlaying returns.
        /// </summary>
        Timer progressTimer;
        /// <summary>
        /// Cleared on the OnSleep message and set again on OnResume; PlaySongAtIndex does nothing
        /// while it is false.
        /// </summary>
        bool canPlaySong = true;

        public MiniPlayer (HomePage aPage)
        {
            homePage = aPage;

            var navigationImg = new Abstractions.FullWidthImage ();
            navigationImg.Filename = Config.GetScreenWidthSpecificImageFilename ("bkg_nav_mini_player");
            navigationImg.Source = ImageSource.FromFile (navigationImg.Filename);
            Children.Add (navigationImg);

            RelativeLayout controlsLayout = new RelativeLayout ();

            previousBtn = new Image ();
            previousBtn.Source = ImageSource.FromFile ("icon_song_detail_previous");
            TapGestureRecognizer tgrPrevious = new TapGestureRecognizer ();
            tgrPrevious.Tapped += (s, e) => {
                // Opacity doubles as the enabled flag: a dimmed button (0.5) ignores taps, so
                // previous does nothing on the first song.
                if (previousBtn.Opacity == 1) {
                    App.PlaySoundEffect ("btn_press");
                    PlayPreviousSong ();
                }
            };
            previousBtn.GestureRecognizers.Add (tgrPrevious);
            controlsLayout.Children.Add (previousBtn,
                    Constraint.Constant (0),
                    Constraint.RelativeToParent ((parent) => {
                        return parent.Height/2 - previousBtn.Height/2;
                    })
            );
            // Each button's vertical constraint reads its own Height, which is not known until the
            // image is measured; this re-runs the layout when that height changes so the button
            // ends up centred.
            UpdateConstraintsBasedOnHeight (controlsLayout, previousBtn);

            playBtn = new Image ();
            playBtn.Source = ImageSource.FromFile ("btn_play");
            TapGestureRecognizer tgrPlaybtn = new TapGestureRecognizer ();
            tgrPlaybtn.Tapped += (s, e) => {
                App.PlaySoundEffect ("btn_press");
                // Play starts from the current playlist position, which Stop resets to zero.
                PlaySongAtIndex (homePage.playlistIndex);
            };
            playBtn.GestureRecognizers.Add (tgrPlaybtn);
            controlsLayout.Children.Add (playBtn,
                Constraint.RelativeToView (previousBtn, ((parent, view) => {
                    return view.X + view.Width + 16;
                })),
                Constraint.RelativeToParent ((parent) => {
                    return parent.Height/2 - playBtn.Height/2;
                })
            );
            UpdateConstraintsBasedOnHeight (controlsLayout, playBtn);

            stopBtn = new Image ();
            stopBtn.Source = ImageSource.FromFile ("btn_stop");
            TapGestureRecognizer tgrStopBtn = new TapGestureRecognizer ();
            tgrStopBtn.Tapped += (s, e) => {
                App.PlaySoundEffect ("btn_press");
                Stop ();
            };
            stopBtn.GestureRecognizers.Add (tgrStopBtn);
            // Stop uses the same X as play, right of previous, so the two share one slot; playback
            // state makes only one of them visible at a time.
            controlsLayout.Children.Add (stopBtn,
                Constraint.RelativeToView (previousBtn, ((parent, view) => {
                    return view.X + view.Width + 16;
                })),
                Constraint.RelativeToParent ((parent) => {
                    return parent.Height/2 - stopBtn.Height/2;
                })
            );
            UpdateConstraintsBasedOnHeight (controlsLayout, stopBtn);

            nextBtn = new Image ();
            nextBtn.Source = ImageSource.FromFile ("icon_song_detail_next");
            TapGestureRecognizer tgrNextBtn = new TapGestureRecognizer ();
            tgrNextBtn.Tapped += (s, e) => {
                if (nextBtn.Opacity == 1) {
                    App.PlaySoundEffect ("btn_press");
                    PlayNextSong ();
                }
            };
            nextBtn.GestureRecognizers.Add (tgrNextBtn);
            controlsLayout.Children.Add (nextBtn,
                Constraint.RelativeToView (playBtn, ((parent, view) => {
                    // Next follows the play/stop slot with the same 16-unit gap.
                    return view.X + view.Width + 16;
                })),
                Constraint.RelativeToParent ((parent) => {
                    return parent.Height/2 - nextBtn.Height/2;
                })
            );
            UpdateConstraintsBasedOnHeight (controlsLayout, nextBtn);

            // PositionProportional with 0.5, 0.5 centres the auto-sized button row inside the
            // strip.
            Children.Add (controlsLayout, new Rectangle (0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            miniPlayerSongCover = new Image ();
            miniPlayerSongCover.Source = ImageSource.FromFile ("bkg_album_1_lg");
            miniPlayerSongCover.WidthRequest = miniPlayerSongCover.HeightRequest = 48f;
            AbsoluteLayout.SetLayoutFlags (miniPlayerSongCover, AbsoluteLayoutFlags.PositionProportional);
            // The cover sits at 5% of the strip's width and is centred vertically, left of the
            // centred controls.
            AbsoluteLayout.SetLayoutBounds (miniPlayerSongCover, new Rectangle (0.05, 0.5, AutoSize, AutoSize));
            Children.Add (miniPlayerSongCover);

            AbsoluteLayout.SetLayoutFlags (this, AbsoluteLayoutFlags.None);
            // Starts hidden: its top edge sits at the screen height, below the visible area, until
            // PlaySongAtIndex moves it up by its own height.
            AbsoluteLayout.SetLayoutBounds (this, new Rectangle(0, App.ScreenSize.Height, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            progressTimer = new Timer (500);
            progressTimer.AutoReset = true;
            // Elapsed is raised on a worker thread, so the check and all view changes are
            // marshalled to the main thread.
            progressTimer.Elapsed += (sender, e) => {
                Device.BeginInvokeOnMainThread (() => {
                    // Once the player reports it is no longer playing, polling stops, the controls
                    // return to the idle state and the strip is laid out on the bottom edge.
                    if (!homePage.audioPlayer.IsPlaying ()) {
                        progressTimer.Stop ();
                        homePage.audioPlayer.Stop ();
                        ResetPlayerControls ();
                        Layout (new Rectangle (0, App.ScreenSize.Height - Height, Width, Height));
                    }
                });
            };

            MessagingCenter.Subscribe<App> (this, "OnSleep", (sender) => {
                // App is going to sleep
                canPlaySong = false;
            });

            // Subscribe to App.OnResume
            MessagingCenter.Subscribe<App> (this, "OnResume", (sender) => {
                // App is resuming
                canPlaySong = true;
            });
        }

        static void UpdateConstraintsBasedOnHeight(RelativeLayout layout, View view)
        {
            view.PropertyChanged += (sender, e) => {
                if (e.PropertyName == "Height")
                {
                    layout.ForceLayout();
                }
            };
        }

        /// <summary>
        /// Syncs the controls with a song the audio player is already playing; if it is not
        /// playing, nothing changes. It starts polling, shows stop instead of play, loads the
        /// current song's cover and sets previous/next availability from the playlist position.
        /// </summary>
        public void WillPlaySong() {
            if (homePage.audioPlayer.IsPlaying ()) {
                progressTimer.Start ();
                playBtn.IsVisible = false;
                stopBtn.IsVisible = true;
                string coverId = homePage.compositions [homePage.playlistIndex].coverId;
                miniPlayerSongCover.Source = ImageSource.FromFile (Config.GetAlbumCoverPath(coverId));
                miniPlayerSongCover.WidthRequest = miniPlayerSongCover.HeightRequest = 48f;

                previousBtn.Opacity = 1f;
				previousBtn.IsEnabled = true;
                nextBtn.Opacity = 1f;
				nextBtn.IsEnabled = true;
                // With one composition both step buttons are dimmed; otherwise the last index dims
                // next and index 0 dims previous, so a song in the middle keeps both enabled.
                if (homePage.compositions.Count==1) {
                    previousBtn.Opacity = 0.5;
                    previousBtn.IsEnabled = false; 
                    nextBtn.Opacity = 0.5;
                    nextBtn.IsEnabled = false; 
                } else {
                    if (homePage.playlistIndex>= homePage.compositions.Count-1) {
                        nextBtn.Opacity = 0.5;
                        nextBtn.IsEnabled = false; 
                    }
                    if (homePage.playlistIndex==0) {
                        previousBtn.Opacity = 0.5;
                        previousBtn.IsEnabled = false; 
                    }
                }
            }
        }

        /// <summary>
        /// Reflects the polling timer, not the audio player, so it turns false as soon as Stop runs
        /// or the timer sees playback end.
        /// </summary>
        public bool IsPlaying() {
            if (progressTimer != null) {
                return progressTimer.Enabled;
            }
            return false;
        }

        /// <summary>
        /// Stops polling and audio, rewinds the playlist to the first song and hides the strip by
        /// placing its top at the screen height.
        /// </summary>
        public void Stop() {
            progressTimer.Stop ();
            homePage.audioPlayer.Stop ();
            // reset playlist to first song
            homePage.playlistIndex = 0;
            ResetPlayerControls ();
            AbsoluteLayout.SetLayoutBounds (this, new Rectangle (0, App.ScreenSize.Height, Width, Height));
        }

        /// <summary>
        /// Does nothing while the app is asleep. Otherwise it swaps play for stop, shows the cover
        /// for homePage.playlistIndex, raises the strip by its own height onto the bottom edge,
        /// logs analytics, plays the composition at aIndex and starts polling.
        /// </summary>
        async public void PlaySongAtIndex(int aIndex)
        {
            if (canPlaySong)
            {
                playBtn.IsVisible = false;
                stopBtn.IsVisible = true;
                string coverId = homePage.compositions[homePage.playlistIndex].coverId;
                miniPlayerSongCover.Source = ImageSource.FromFile(Config.GetAlbumCoverPath(coverId));
                miniPlayerSongCover.WidthRequest = miniPlayerSongCover.HeightRequest = 48f;

                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0, App.ScreenSize.Height - Height, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                var composition = homePage.compositions[aIndex];

                Analytics.LogEvent("MiniplayerSongPlayed", false);
                // Mission reward songs are logged with their title under a separate event; all
                // other songs count as ordinary plays.
                if (composition.IsMissionReward()){
                    Analytics.LogEvent("FriendsSongsPlayed", "FriendSongTitle", composition.songTitle, false);
                }else{
                    Analytics.LogEvent("SongsPlayed", false);
                }
                homePage.audioPlayer.Play(composition);
                progressTimer.Start ();
            }
        }

        /// <summary>
        /// Steps back one song and clamps at 0: from index 1 the new index is 0, so previous is
        /// dimmed and next enabled; from 0 it stays 0 and the same song restarts.
        /// </summary>
        void PlayPreviousSong()
        {
            homePage.audioPlayer.Stop ();
            int newPlaylistIndex = homePage.playlistIndex;
            newPlaylistIndex -= 1;
            if (newPlaylistIndex <= 0)
            {
                newPlaylistIndex = 0;
            }
            homePage.playlistIndex = newPlaylistIndex;
            PlaySongAtIndex (newPlaylistIndex);

            previousBtn.Opacity = 1f;
			previousBtn.IsEnabled = true;
            nextBtn.Opacity = 1f;
			nextBtn.IsEnabled = true;
            if (newPlaylistIndex <= 0)
            {
                previousBtn.Opacity = 0.5;
                previousBtn.IsEnabled = false; 
                nextBtn.Opacity = 1;
                nextBtn.IsEnabled = true; 
            }
        }

        /// <summary>
        /// Steps forward and clamps at the last index: with 3 compositions, index 1 becomes 2,
        /// which equals Count-1, so next is dimmed; from 2 it stays 2 and that song restarts.
        /// </summary>
        void PlayNextSong()
        {
            homePage.audioPlayer.Stop ();
            int newPlaylistIndex = homePage.playlistIndex;
            newPlaylistIndex += 1;
            if (newPlaylistIndex >= homePage.compositions.Count-1)
            {
                newPlaylistIndex = homePage.compositions.Count-1;
            }
            homePage.playlistIndex = newPlaylistIndex;
            PlaySongAtIndex (newPlaylistIndex);

            previousBtn.Opacity = 1f;
			previousBtn.IsEnabled = true;
            nextBtn.Opacity = 1f;
			nextBtn.IsEnabled = true;
            if (newPlaylistIndex == homePage.compositions.Count-1)
            {
                previousBtn.Opacity = 1;
                previousBtn.IsEnabled = true; 
                nextBtn.Opacity = 0.5;
                nextBtn.IsEnabled = false; 
            }
        }

        /// <summary>
        /// Returns the controls to the idle state, with play shown and stop hidden. A null list
        /// leaves both step buttons enabled, zero or one composition dims both, and otherwise
        /// availability follows playlistIndex as in WillPlaySong.
        /// </summary>
        void ResetPlayerControls () {
            playBtn.IsVisible = true;
            stopBtn.IsVisible = false;
            previousBtn.Opacity = 1;
			previousBtn.IsEnabled = true;
            nextBtn.Opacity = 1;
			nextBtn.IsEnabled = true;
            if (homePage.compositions != null) {
                if (homePage.compositions.Count>1) {
                    if (homePage.playlistIndex==0) {
                        previousBtn.Opacity = 0.5;
                        previousBtn.IsEnabled = false;
                    }
                    if (homePage.playlistIndex >= homePage.compositions.Count-1) {
                        nextBtn.Opacity = 0.5;
                        nextBtn.IsEnabled = false;
                    }
                } else {
                    previousBtn.Opacity = 0.5;
                    previousBtn.IsEnabled = false;
                    nextBtn.Opacity = 0.5;
                    nextBtn.IsEnabled = false;
                }
            }
        }
    }
}
