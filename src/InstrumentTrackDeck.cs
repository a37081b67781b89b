/*
 * Builds one row of the composer: an instrument panel and a horizontally scrolling strip of loop
 * slots, which taps expand into a drawer below the row and collapse again. Playback callers drive
 * the slot highlighting through UpdateTrackProgress, OnTrackLoopFinishedPlaying and Stop, all of
 * which read and advance the shared currentLoopIndex. For the "Record" instrument, the drawer
 * holds a countdown, a record button and a voice-effect grid; a finished recording becomes the
 * loop in slot 0. Choosing an effect renders the recording through BASS into a new file and
 * previews it. The deck finds its ComposerPage by climbing a fixed number of ParentView levels, so
 * it only works inside that exact view nesting.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MusicMaker.Abstractions;
using MusicMaker.Model;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Fx;
using Un4seen.Bass.AddOn.Enc;

namespace MusicMaker
{
    /// <summary>
    /// One deck per instrument, stacked in a StackLayout with its sibling decks, which it reads and
    /// unlocks directly.
    /// </summary>
    public class InstrumentTrackDeck : ContentView
    {
        /// <summary>
        /// Row height when collapsed: one loop block plus 6 units. For example, a block size of 50
        /// gives 56.
        /// </summary>
        public static float collapsedHeight = InstrumentTrackLoop.defaultBlockSize + 6;
        /// <summary>
        /// Height with the loop palette drawer open. With a collapsed height of 56 this is 2 * 56 +
        /// 32 = 144.
        /// </summary>
        public static float expandedHeight = (2 * collapsedHeight) + 32;
        /// <summary>
        /// Height with the recording drawer open, which leaves more rows on phones than on tablets.
        /// With a collapsed height of 56 it is 3 * 56 + 64 = 232 on a tablet and 4 * 56 + 64 = 288
        /// elsewhere.
        /// </summary>
        public static float expandedRecordHeight = (Device.Idiom == TargetIdiom.Tablet ? 3 : 4) * collapsedHeight + 64;

        /// <summary>
        /// Holds the InstrumentTrackLoop slots, which the code addresses by child index. The slot
        /// index equals the loop index used for playback highlighting and for Track.loops.
        /// </summary>
        public InstrumentTrackLoopsLayout trackLoopsLayout;

        /// <summary>
        /// When set, OnTrackTapped ignores taps. Collapsing any deck clears it on every sibling.
        /// </summary>
        public bool isLocked;
        /// <summary>
        /// Supplies the identifier that names the recording files on disk.
        /// </summary>
        public Composition currentComposition;
        public Instrument instrument;

        /// <summary>
        /// Scratch list reused by GetLoopsTrack, which clears and refills it on each call.
        /// </summary>
        private List<Loop> loops;
        /// <summary>
        /// Index of the slot being played. UpdateTrackProgress sets it from elapsed time,
        /// OnTrackLoopFinishedPlaying increments it, and it may run past the last slot.
        /// </summary>
        private int currentLoopIndex;
        /// <summary>
        /// Created only for the "Record" instrument. It stays null on every other deck.
        /// </summary>
        private AudioRecorder trackAudioRecorder;
        /// <summary>
        /// Previews rendered voice effects. Like the recorder, it exists only on the "Record" deck.
        /// </summary>
        private AudioPlayer audioPlayer;

        private InstrumentTrackDeckLayout trackDeckLayout;
        private ScrollView trackLoopsScrollView;
        private InstrumentLoopsLayout loopsLayout;

        private Image recordBtn;
        private Image activeRecordBtn;
        private Image muteBtn;
        private Image activeMuteBtn;
        private VoiceEffects effectsGrid;
        /// <summary>
        /// Non-null while a first-time tutorial is scheduled. It stops a second tap from scheduling
        /// another one, and collapsing the deck cancels it.
        /// </summary>
        private System.Timers.Timer firstTimeDrawerTimer;

        public InstrumentTrackDeck(double aWidth, string aInstrumentName, Composition aComposition)
        {
            currentComposition = aComposition;

            instrument = new Instrument(aInstrumentName);

            loops = new List<Loop>();
            currentLoopIndex = 0;

            // The recorder and the preview player exist only on the "Record" deck. Methods that
            // use them unguarded assume this deck.
            if (aInstrumentName == "Record")
            {
                trackAudioRecorder = new AudioRecorder(aComposition.identifier, this);

                audioPlayer = new AudioPlayer();
            }

            // trackDeckLayout's first child is always the main strip. Collapsing removes every
            // child after index 0, so nothing else may be inserted before it.
            trackDeckLayout = new InstrumentTrackDeckLayout();
            trackDeckLayout.HeightRequest = collapsedHeight;

            StackLayout mainTrackLayout = new StackLayout();
            mainTrackLayout.Orientation = StackOrientation.Horizontal;

            AbsoluteLayout instrumentImage = new AbsoluteLayout();
            instrumentImage.WidthRequest = 40;

            Image instrumentPanel = new Image();
            // The panel image file name comes from the lowercased instrument name.
            instrumentPanel.Source = ImageSource.FromFile("panel_" + instrument.name.ToLower());
            instrumentPanel.HorizontalOptions = LayoutOptions.Center;
            AbsoluteLayout.SetLayoutFlags(instrumentPanel, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(instrumentPanel, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            TapGestureRecognizer trackInstrumentTap = new TapGestureRecognizer();
            // Tapping the panel expands or collapses this deck. OnTrackTapped decides which from
            // the current height.
            trackInstrumentTap.Tapped += (s, e) =>
            {
                App.PlaySoundEffect("btn_press");
                OnTrackTapped();
            };

            instrumentImage.GestureRecognizers.Add(trackInstrumentTap);
            instrumentImage.Children.Add(instrumentPanel);
            mainTrackLayout.Children.Add(instrumentImage);

            trackLoopsScrollView = new CustomScrollView();
            trackLoopsScrollView.Orientation = ScrollOrientation.Horizontal;
            // Keeps every deck's loop strip at the same horizontal offset. Whenever this strip
            // scrolls, each sibling in the parent StackLayout is moved to the same position
            // without animation.
            trackLoopsScrollView.Scrolled += delegate(object sender, ScrolledEventArgs e) {
                // trackDeckLayout's parent is this deck, and the deck's parent is the StackLayout
                // holding all the decks.
                StackLayout sl = trackDeckLayout.ParentView.ParentView as StackLayout;

                foreach(InstrumentTrackDeck trackDeck in sl.Children)
                {
                    if(trackDeck != this)
                    {
                        ScrollView sv = trackDeck.trackLoopsScrollView;

                        sv.ScrollToAsync(trackLoopsScrollView.ScrollX, trackLoopsScrollView.ScrollY, false);
                    }
                }
            };

            int sidePadding = 4;

            trackLoopsLayout = new InstrumentTrackLoopsLayout();
            trackLoopsLayout.Orientation = StackOrientation.Horizontal;
            trackLoopsLayout.Spacing = sidePadding;

            // The "Record" deck has a single wide slot instead of one square slot per loop.
            if (instrument.name == "Record")
            {
                InstrumentTrackLoop recordTrackLoop = new InstrumentTrackLoop(0, instrument);
                // The width spans the whole row of slots: MaxTrackLoops times (padding + block).
                // For example, 8 slots with padding 4 and block 50 give 8 * 4 + 8 * 50 = 432.
                recordTrackLoop.WidthRequest = (Config.MaxTrackLoops * sidePadding) + (Config.MaxTrackLoops * InstrumentTrackLoop.defaultBlockSize);

                trackLoopsLayout.Children.Add(recordTrackLoop);
            }
            else
            {
                // Every other deck gets MaxTrackLoops square slots, indexed 0 to MaxTrackLoops -
                // 1.
                for (int i = 0; i < Config.MaxTrackLoops; i++)
                {
                    InstrumentTrackLoop instrumentTrackLoop = new InstrumentTrackLoop(i, instrument);
                    instrumentTrackLoop.WidthRequest = instrumentTrackLoop.HeightRequest = InstrumentTrackLoop.defaultBlockSize;

                    trackLoopsLayout.Children.Add(instrumentTrackLoop);
                }
            }

            trackLoopsScrollView.Content = trackLoopsLayout;
            mainTrackLayout.Children.Add(trackLoopsScrollView);

            // Centers the strip vertically in the collapsed row. With collapsedHeight = block + 6,
            // the top offset is (block + 6) / 2 - block / 2 - 1, which is about 2.
            AbsoluteLayout.SetLayoutBounds(mainTrackLayout, new Rectangle(
                0,
                (trackDeckLayout.HeightRequest / 2) - (InstrumentTrackLoop.defaultBlockSize / 2) - 1,
                aWidth,
                InstrumentTrackLoop.defaultBlockSize
            ));

            trackDeckLayout.Children.Add(mainTrackLayout);
            
            this.Content = trackDeckLayout;
        }

        public bool IsExpanded
        {
            // Reads the laid-out Height, not HeightRequest. A deck counts as expanded whenever it
            // is taller than the collapsed row.
            get { return trackDeckLayout.Height > collapsedHeight; }
        }

        /// <summary>
        /// Bounces an empty slot to draw attention to it: it shrinks to 0.85 over 150 ms, then
        /// bounces back to 1 over 350 ms.
        /// </summary>
        public async Task Wiggle(int aLoopIndex)
        {
            StackLayout sl = this.ParentView as StackLayout;
            CustomScrollView csv = sl.ParentView as CustomScrollView;

            InstrumentTrackLoop tl = trackLoopsLayout.Children[aLoopIndex] as InstrumentTrackLoop;

            // Filled slots are left alone. So is everything while the outer list cannot scroll,
            // which is the case while any deck's drawer is open.
            if (tl.loop == null && csv.CanScroll)
            {
                await tl.ScaleTo(0.85, 150, Easing.CubicOut);
                await tl.ScaleTo(1, 350, Easing.BounceOut);
            }
        }

        /// <summary>
        /// Maps elapsed playback time to a slot and moves the highlight to it.
        /// </summary>
        public void UpdateTrackProgress(double aPlayerProgress)
        {
            // A progress of exactly 0 leaves the index and the highlights untouched.
            if (aPlayerProgress == 0)
            {
                return;
            }

            // Truncating division picks the slot. For example, with 4-second loops, a progress of
            // 9.5 s gives index 2.
            currentLoopIndex = (int)(aPlayerProgress / Config.LoopLengthInSeconds);

            // The single recording slot stays highlighted only while the progress is within the
            // recorded duration.
            if (instrument.name == "Record")
            {
                InstrumentTrackLoop trackLoop = trackLoopsLayout.Children[0] as InstrumentTrackLoop;

                if (trackLoop.loop != null)
                {
                    if (aPlayerProgress > trackLoop.loop.duration)
                    {
                        trackLoop.Highlight(false);
                    }
                    else
                    {
                        HighlightCurrentLoop();
                    }
                }
            }
            else
            {
                // Clears the previous slot's highlight. There is no previous slot at index 0, and
                // past the last slot there is nothing to clear.
                if (currentLoopIndex > 0 && currentLoopIndex < Config.MaxTrackLoops)
                {
                    InstrumentTrackLoop previousTrackLoop = trackLoopsLayout.Children[currentLoopIndex - 1] as InstrumentTrackLoop;
                    previousTrackLoop.Highlight(false);
                }

                HighlightCurrentLoop();
            }
        }

        /// <summary>
        /// Clears every slot highlight. On the "Record" deck it also stops the effect preview and
        /// any recording in progress.
        /// </summary>
        public void Stop()
        {
            foreach (InstrumentTrackLoop trackLoop in trackLoopsLayout.Children)
            {
                trackLoop.Highlight(false);
            }

            if (instrument.name == "Record")
            {
                StopVoiceEffectPreview();

                // The "Pulse" animation runs only between the start of recording and
                // OnTrackFinishedRecording, so it marks an active recording.
                if (this.AnimationIsRunning("Pulse"))
                {
                    trackAudioRecorder.Stop();
                }
            }
        }

        /// <summary>
        /// Reports playing until the index reaches MaxTrackLoops. This also holds for the "Record"
        /// deck, whose only slot is index 0.
        /// </summary>
        public bool IsPlaying()
        {
            if (currentLoopIndex >= Config.MaxTrackLoops)
            {
                return false;
            }

            return true;
        }

        public bool IsRecording()
        {
            // Depends on trackAudioRecorder, which only the "Record" deck creates.
            return trackAudioRecorder.IsRecording();
        }

        /// <summary>
        /// Toggles the drawer. If the row is at its collapsed height, it builds and opens the
        /// drawer; otherwise it tears the drawer down and unlocks all decks. Passing true also
        /// plays the button sound.
        /// </summary>
        public void OnTrackTapped(bool aPlaySoundEffect = false)
        {
            if (isLocked)
            {
                return;
            }

            if (aPlaySoundEffect)
            {
                App.PlaySoundEffect("btn_press");
            }

            // Climbs the fixed view hierarchy: deck, the decks' StackLayout, the outer
            // CustomScrollView, then three more levels up to the ComposerPage.
            StackLayout mainLayout = this.ParentView as StackLayout;
            CustomScrollView instrumentScrollView = mainLayout.ParentView as CustomScrollView;
            ComposerPage composerPage = instrumentScrollView.ParentView.ParentView.ParentView as ComposerPage;

            if (instrument.name == "Record")
            {
                StopVoiceEffectPreview();

                // On the first use of the voice drawer, the first-time tutorial is shown 500 ms
                // later, but only if none is already pending.
                if (Settings.FirstTimeVoiceDrawer && firstTimeDrawerTimer == null)
                {
                    composerPage.ShouldShowFirstTimeInstrumentDrawer(false);
                    // A one-shot timer. Its Elapsed handler runs off the UI thread, so the
                    // tutorial call and the field reset are marshalled back to the main thread.
                    firstTimeDrawerTimer = new System.Timers.Timer(500);
                    firstTimeDrawerTimer.AutoReset = false;
                    firstTimeDrawerTimer.Elapsed += (sender, e) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            composerPage.ShowFirstTimeVoiceDrawerTutorial();
                            firstTimeDrawerTimer.Close();
                            firstTimeDrawerTimer = null;
                        });
                    };
                    firstTimeDrawerTimer.Start();
                }

                // Blocks until the page's WillRecord(false) task completes, then stops the
                // recorder if it is still running. This applies on both expand and collapse.
                composerPage.WillRecord(false).Wait();

                if (IsRecording())
                {
                    trackAudioRecorder.Stop();
                }
            }
            else
            {
                // The same one-shot tutorial scheduling as the voice branch, for the first use of
                // an instrument drawer.
                if (Settings.FirstTimeInstrumentDrawer && firstTimeDrawerTimer == null)
                {
                    firstTimeDrawerTimer = new System.Timers.Timer(500);
                    firstTimeDrawerTimer.AutoReset = false;
                    firstTimeDrawerTimer.Elapsed += (sender, e) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            composerPage.ShowFirstTimeInstrumentDrawerTutorial();
                            firstTimeDrawerTimer.Close();
                            firstTimeDrawerTimer = null;
                        });
                    };
                    firstTimeDrawerTimer.Start();
                }
            }

            // An exact collapsed height means the drawer is closed, so this tap opens it.
            if (trackDeckLayout.Height == collapsedHeight)
            {
                // Freezes vertical scrolling of the deck list while the drawer is open. This also
                // stops Wiggle from animating.
                instrumentScrollView.CanScroll = false;

                composerPage.LockInactiveInstruments(instrument);

                // A null result from Config selects the recording drawer. Any array, even an empty
                // one, selects the loop palette.
                Loop[] instrumentLoops = Config.GetInstrumentLoops(instrument);
                // Captured by the mute tap handler. Each expansion creates a fresh handler and
                // starts it unmuted.
                bool muted = false;

                if (instrumentLoops == null)
                {
                    trackDeckLayout.HeightRequest = expandedRecordHeight;
                    trackDeckLayout.FadeTo(1);

                    AbsoluteLayout recordLayout = new AbsoluteLayout();
                    recordLayout.BackgroundColor = Color.FromHex("04173A");

                    // The drawer fills the area below the collapsed row, from y = collapsedHeight
                    // down to the expanded height.
                    trackDeckLayout.Children.Add(recordLayout, new Rectangle(0, collapsedHeight, App.ScreenSize.Width, expandedRecordHeight - collapsedHeight), AbsoluteLayoutFlags.None);

                    InstrumentTrackLoop trackLoop = trackLoopsLayout.Children[0] as InstrumentTrackLoop;

                    // The normal and selected mute images sit at the same spot. Only their
                    // visibility changes, and one shared gesture toggles between them.
                    muteBtn = new Image();
                    muteBtn.Source = ImageSource.FromFile("btn_audio_normal");
                    recordLayout.Children.Add(muteBtn, new Rectangle(1, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

                    activeMuteBtn = new Image();
                    activeMuteBtn.Source = ImageSource.FromFile("btn_audio_selected");
                    recordLayout.Children.Add(activeMuteBtn, new Rectangle(1, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

                    activeMuteBtn.IsVisible = false;

                    // Muting the song only applies when there is a song to hear and no recording
                    // yet. It is hidden for a blank composition or when slot 0 already holds a
                    // loop.
                    if (composerPage.IsBlankComposition() || trackLoop.loop != null)
                    {
                        muteBtn.IsVisible = false;
                        activeMuteBtn.IsVisible = false;
                    }

                    TapGestureRecognizer muteGesture = new TapGestureRecognizer();
                    muteGesture.Tapped += delegate(object s, EventArgs e)
                    {
                        App.PlaySoundEffect("btn_press");

                        if (!muted)
                        {
                            // Sets the song volume to 0 so the recording picks up only the voice.
                            Analytics.LogEvent("ComposerVoiceRecordedWhileSongMuted");

                            muteBtn.IsVisible = false;
                            activeMuteBtn.IsVisible = true;
                            composerPage.SetSongVolumeWhileRecording(0.0f);
                        }
                        else
                        {
                            Analytics.LogEvent("ComposerVoiceRecordedWhileSongNotMuted");

                            muteBtn.IsVisible = true;
                            activeMuteBtn.IsVisible = false;
                            composerPage.SetSongVolumeWhileRecording(1.0f);
                        }

                        muted = !muted;
                    };

                    muteBtn.GestureRecognizers.Add(muteGesture);
                    activeMuteBtn.GestureRecognizers.Add(muteGesture);

                    // The three countdown images are stacked at the center at scale 0. The record
                    // tap grows each one to full size in turn, then hides it again.
                    Image countdown3 = new Image();
                    countdown3.Source = ImageSource.FromFile("bkg_record_countdown_3");
                    countdown3.Scale = 0;

                    recordLayout.Children.Add(countdown3, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

                    Image countdown2 = new Image();
                    countdown2.Source = ImageSource.FromFile("bkg_record_countdown_2");
                    countdown2.Scale = 0;

                    recordLayout.Children.Add(countdown2, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

                    Image countdown1 = new Image();
                    countdown1.Source = ImageSource.FromFile("bkg_record_countdown_1");
                    countdown1.Scale = 0;

                    recordLayout.Children.Add(countdown1, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

                    activeRecordBtn = new Image();
                    activeRecordBtn.Source = ImageSource.FromFile("btn_record_flash");
                    activeRecordBtn.Scale = 0;

                    recordLayout.Children.Add(activeRecordBtn, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

                    recordBtn = new Image();
                    recordBtn.Source = ImageSource.FromFile("btn_record");
                    recordBtn.Opacity = 0;

                    recordLayout.Children.Add(recordBtn, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

                    // The effect grid holds this deck so it can call OnVoiceEffectSelected and
                    // OnVoiceEffectUnselected.
                    effectsGrid = new VoiceEffects(this);
                    recordLayout.Children.Add(effectsGrid, new Rectangle(0, 0, 1, 0.85), AbsoluteLayoutFlags.All);

                    Image drawerBtn = new Image();
                    drawerBtn.Source = ImageSource.FromFile("btn_drawer");

                    TapGestureRecognizer drawerTap = new TapGestureRecognizer();
                    drawerTap.Tapped += delegate(object s, EventArgs e)
                    {
                        App.PlaySoundEffect("btn_press");
                        OnTrackTapped();
                    };

                    drawerBtn.GestureRecognizers.Add(drawerTap);

                    trackDeckLayout.Children.Add(drawerBtn, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

                    // If a recording already exists, its delete button and effect choice are shown
                    // and the record button stays invisible.
                    if (trackLoop.loop != null)
                    {
                        trackLoop.SetDeleteButton(true);

                        effectsGrid.ShowVoiceEffects();
                        effectsGrid.SelectVoiceEffect(trackLoop.loop.voiceEffectId);
                    }
                    else
                    {
                        trackLoop.SetDeleteButton(false);

                        recordBtn.Opacity = 1;
                    }

                    TapGestureRecognizer recordTap = new TapGestureRecognizer();
                    // Runs the record sequence: prepare, a three-step countdown of about 1.5 s,
                    // then start recording and play the song.
                    recordTap.Tapped += async (s, e) =>
                    {
                        // IsEnabled acts as a guard. Repeat taps are ignored until
                        // OnTrackFinishedRecording re-enables the button.
                        if (recordBtn.IsEnabled)
                        {
                            recordBtn.IsEnabled = false;
                            recordBtn.IsVisible = false;

                            App.PlaySoundEffect("btn_press");

                            // The page is told about the recording and the recorder is prepared
                            // before the countdown, so the countdown covers that setup.
                            await composerPage.WillRecord(true);
                            trackAudioRecorder.Prepare();

                            await recordBtn.FadeTo(0.0, 150, Easing.CubicInOut);

                            await countdown3.ScaleTo(1.0, 500, Easing.SpringOut);
                            countdown3.Scale = 0;
                            await countdown2.ScaleTo(1.0, 500, Easing.SpringOut);
                            countdown2.Scale = 0;
                            await countdown1.ScaleTo(1.0, 500, Easing.SpringOut);
                            countdown1.Scale = 0;

                            activeRecordBtn.IsEnabled = true;
                            await activeRecordBtn.ScaleTo(1, 250, Easing.CubicInOut);

                            // The deck may have been collapsed during the countdown. In that case
                            // nothing is recorded and the flashing button is left showing.
                            if (IsExpanded)
                            {
                                trackAudioRecorder.Record();
                                composerPage.PlaySongWhileRecording();

                                // The animation scales the flashing button from the deck's current
                                // scale to 0.95.
                                Animation animation = new Animation(f => activeRecordBtn.Scale = f, Scale, 0.95, Easing.SpringOut);

                                // Start the animation
                                animation.Commit(this, "Pulse", 1, 500, finished: (f, a) => this.Scale = 1, repeat: () => true);
                            }
                        }
                    };

                    recordBtn.GestureRecognizers.Add(recordTap);

                    TapGestureRecognizer stopRecordTap = new TapGestureRecognizer();
                    stopRecordTap.Tapped += async (s, e) =>
                    {
                        // Enabled only once the countdown finishes. Disabling it first makes a
                        // second tap a no-op.
                        if (activeRecordBtn.IsEnabled)
                        {
                            activeRecordBtn.IsEnabled = false;

                            App.PlaySoundEffect("btn_press");

                            await composerPage.WillRecord(false);
                            trackAudioRecorder.Stop();
                        }
                    };

                    activeRecordBtn.GestureRecognizers.Add(stopRecordTap);
                    activeRecordBtn.IsEnabled = false;
                }
                else
                {
                    trackDeckLayout.HeightRequest = expandedHeight;
                    trackDeckLayout.FadeTo(1);

                    // Vertical inset that centers each loop square in a band as tall as the
                    // collapsed row. The same inset is used as the left margin.
                    double loopMarginDelta = (InstrumentTrackDeck.collapsedHeight - InstrumentLoopView.defaultBlockHeight) / 2;

                    loopsLayout = new InstrumentLoopsLayout();
                    loopsLayout.BackgroundColor = Color.FromHex("04173A");

                    // Loop i sits at x = inset + i * track block size, so the palette columns line
                    // up with the slots above them.
                    for (int i = 0; i < instrumentLoops.Length; i++)
                    {
                        Loop loop = instrumentLoops[i];
                        InstrumentLoopView instrumentLoopView = new InstrumentLoopView(loop, composerPage);
                        instrumentLoopView.GradientStartColor = Config.GetGradientStartColor(loop.name);
                        instrumentLoopView.GradientEndColor = Config.GetGradientEndColor(loop.name);

                        AbsoluteLayout.SetLayoutBounds(instrumentLoopView, new Rectangle(
                            loopMarginDelta + (i * InstrumentTrackLoop.defaultBlockSize),
                            loopMarginDelta,
                            InstrumentLoopView.defaultBlockHeight,
                            InstrumentLoopView.defaultBlockHeight
                        ));

                        loopsLayout.Children.Add(instrumentLoopView);

                        {
                            // Each palette item starts transparent and fades in over 200 ms.
                            instrumentLoopView.Opacity = 0;
                            instrumentLoopView.FadeTo(1.0, 200, Easing.CubicInOut);
                        }
                    }

                    CustomScrollView loopsScrollView = new CustomScrollView();
                    loopsScrollView.Orientation = ScrollOrientation.Horizontal;
                    loopsScrollView.Content = loopsLayout;

                    trackDeckLayout.Children.Add(loopsScrollView, new Rectangle(0, collapsedHeight, App.ScreenSize.Width, expandedHeight - collapsedHeight), AbsoluteLayoutFlags.None);

                    Image drawerBtn = new Image();
                    drawerBtn.Source = ImageSource.FromFile("btn_drawer");

                    TapGestureRecognizer drawerTap = new TapGestureRecognizer();
                    drawerTap.Tapped += delegate(object s, EventArgs e)
                    {
                        App.PlaySoundEffect("btn_press");
                        OnTrackTapped();
                    };

                    drawerBtn.GestureRecognizers.Add(drawerTap);

                    trackDeckLayout.Children.Add(drawerBtn, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

                    // Opening the palette shows a delete button on each filled slot and hides it
                    // on empty ones.
                    foreach (InstrumentTrackLoop trackLoop in trackLoopsLayout.Children)
                    {
                        // mark owned loops as such and unowned as otherwise
                        if (trackLoop.loop != null)
                        {
                            trackLoop.SetDeleteButton(true);
                        }
                        else
                        {
                            trackLoop.SetDeleteButton(false);
                        }
                    }

                    // Scrolls the deck to the top if its open drawer would end below the screen.
                    // For example, with a 64 navigation bar, index 5, collapsed 56 and expanded
                    // 144, the bottom is 64 + 280 + 144 = 488; it scrolls only if the screen is
                    // shorter than that.
                    if (composerPage.navigationBarHeight + mainLayout.Children.IndexOf(this) * collapsedHeight + expandedHeight > App.ScreenSize.Height)
                    {
                        instrumentScrollView.ScrollToAsync(trackDeckLayout, ScrollToPosition.Start, true);
                    }
                }
            }
            else
            {
                // Cancels a pending tutorial so it cannot appear after the drawer closes.
                if (firstTimeDrawerTimer != null)
                {
                    firstTimeDrawerTimer.Close();
                    firstTimeDrawerTimer = null;
                }

                if (loopsLayout != null)
                {
                    // Cancels any touch in progress on the palette items before the palette is
                    // dropped.
                    foreach (InstrumentLoopView loopView in loopsLayout.Children)
                    {
                        loopView.CancelTouch();
                    }

                    loopsLayout = null;
                }

                instrumentScrollView.CanScroll = true;

                trackDeckLayout.HeightRequest = collapsedHeight;

                // Collapsing any deck unlocks and fades in every deck in the stack, not only this
                // one.
                foreach (InstrumentTrackDeck trackDeck in mainLayout.Children)
                {
                    AbsoluteLayout content = trackDeck.Content as AbsoluteLayout;
                    trackDeck.isLocked = false;
                    content.FadeTo(1);
                }

                foreach(InstrumentTrackLoop trackLoop in trackLoopsLayout.Children)
                {
                    trackLoop.SetDeleteButton(false);
                }

                // Remove dock icon layout
                while (trackDeckLayout.Children.Count > 1)
                {
                    trackDeckLayout.Children.RemoveAt(1);
                }
            }
        }

        /// <summary>
        /// Counts the slots that hold a loop. The result ranges from 0 to the slot count.
        /// </summary>
        public int LoopCount()
        {
            int loopCount = 0;

            foreach (InstrumentTrackLoop trackLoop in trackLoopsLayout.Children)
            {
                if (trackLoop.loop != null)
                {
                    loopCount++;
                }
            }

            return loopCount;
        }

        public bool HasLoops()
        {
            foreach (InstrumentTrackLoop trackLoop in trackLoopsLayout.Children)
            {
                if (trackLoop.loop != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Captures the slots in order, including nulls, so Track.loops[i] always refers to slot i.
        /// The array length equals the slot count: 1 for "Record", MaxTrackLoops otherwise.
        /// </summary>
        public Track GetLoopsTrack()
        {
            loops.Clear();

            foreach (InstrumentTrackLoop trackLoop in trackLoopsLayout.Children)
            {
                loops.Add(trackLoop.loop);
            }

            return new Track(instrument, loops.ToArray());
        }

        /// <summary>
        /// The inverse of GetLoopsTrack. Entry i goes into slot i, and null entries leave a slot
        /// unchanged rather than clearing it. The array must be no longer than the slot count.
        /// </summary>
        public void SetTrackLoops(Track aTrack)
        {
            for (int i = 0; i < aTrack.loops.Length; i++)
            {
                Loop loop = aTrack.loops[i];

                if (loop != null)
                {
                    InstrumentTrackLoop trackLoop = trackLoopsLayout.Children[i] as InstrumentTrackLoop;
                    trackLoop.SetLoop(loop);
                }
            }
        }

        /// <summary>
        /// Advances the highlight to the next slot when a loop ends. After the last slot, it asks
        /// the page to refresh.
        /// </summary>
        public void OnTrackLoopFinishedPlaying()
        {
            // The index can already be past the last slot, so it is clamped before clearing that
            // slot's highlight.
            InstrumentTrackLoop currentTrackLoop = trackLoopsLayout.Children[Math.Min(currentLoopIndex, trackLoopsLayout.Children.Count - 1)] as InstrumentTrackLoop;
            currentTrackLoop.Highlight(false);

            int maxLoopCount = Config.MaxTrackLoops;

            if (instrument.name == "Record")
            {
                // The recording deck has one slot, so the first loop end already finishes it.
                maxLoopCount = 1;
            }

            currentLoopIndex++;

            if (currentLoopIndex < maxLoopCount)
            {
                HighlightCurrentLoop();
            }
            else
            {
                // The five ParentView levels reach the ComposerPage from the deck.
                ComposerPage composerPage = this.ParentView.ParentView.ParentView.ParentView.ParentView as ComposerPage;
                composerPage.UpdateUI();
            }
        }

        /// <summary>
        /// On the "Record" deck, this returns the drawer to its pre-recording state and deletes the
        /// recording files. Other decks do nothing here. It uses the drawer's buttons, so it
        /// assumes the record drawer was built.
        /// </summary>
        public void OnTrackLoopDeleted(Loop aLoop)
        {
            if (instrument.name == "Record")
            {
                if (audioPlayer != null)
                {
                    audioPlayer.Stop();
                }

                effectsGrid.HideVoiceEffects();

                recordBtn.IsVisible = true;
                recordBtn.FadeTo(1, 250, Easing.CubicInOut);

                ComposerPage composerPage = this.ParentView.ParentView.ParentView.ParentView.ParentView as ComposerPage;

                // The mute toggle returns, unmuted, only when the composition has a song.
                if(composerPage.IsBlankComposition())
                {
                    muteBtn.IsVisible = false;
                    activeMuteBtn.IsVisible = false;
                }
                else
                {
                    muteBtn.IsVisible = true;
                    activeMuteBtn.IsVisible = false;
                }

                // Both the raw recording and the rendered file for the loop's effect are removed.
                // Each is checked for existence first, so a missing file is skipped.
                if (File.Exists(Config.GetRecordingFilePath(currentComposition.identifier)))
                {
                    File.Delete(Config.GetRecordingFilePath(currentComposition.identifier));
                }

                if (aLoop.voiceEffectId != null && File.Exists(Config.GetRecordingWithEffectFilePath(currentComposition.identifier, aLoop.voiceEffectId)))
                {
                    File.Delete(Config.GetRecordingWithEffectFilePath(currentComposition.identifier, aLoop.voiceEffectId));
                }
            }
        }

        /// <summary>
        /// Deletes the rendered file of the effect being deselected. A null id, or a file that does
        /// not exist, is ignored.
        /// </summary>
        public void OnVoiceEffectUnselected(string aVoiceEffectId)
        {
            if (aVoiceEffectId != null && File.Exists(Config.GetRecordingWithEffectFilePath(currentComposition.identifier, aVoiceEffectId)))
            {
                File.Delete(Config.GetRecordingWithEffectFilePath(currentComposition.identifier, aVoiceEffectId));
            }
        }

        /// <summary>
        /// Stores the effect on the recording slot, renders the raw recording through that effect
        /// into its own file, and then plays it. The whole render happens synchronously before this
        /// method returns.
        /// </summary>
        public void OnVoiceEffectSelected(string aVoiceEffectId)
        {
            InstrumentTrackLoop trackLoop = trackLoopsLayout.Children[0] as InstrumentTrackLoop;
            trackLoop.SetVoiceEffect(aVoiceEffectId);

            if (audioPlayer != null)
            {
                audioPlayer.Stop();
            }

            // Without BASS ready, only the slot's effect id changes. Nothing is rendered or
            // played.
            if (App.BassReady)
            {
                Bass.BASS_Start();

                // The recording is opened as a decode-only stream, so its samples can be pulled
                // directly instead of going to an output device.
                int fin = Bass.BASS_StreamCreateFile(Config.GetRecordingFilePath(currentComposition.identifier), 0, 0, BASSFlag.BASS_STREAM_DECODE);

                long length = Bass.BASS_ChannelGetLength(fin); // length in bytes
                // The byte length is converted to seconds. The slot's duration is reset to this
                // raw length before any effect changes it.
                double duration = Bass.BASS_ChannelBytes2Seconds(fin, length);

                UpdateRecordingLoopDuration(duration);

                int fout = fin, fx;

                // "no_effect" frees the stream and returns early. Nothing is rendered or
                // previewed.
                if (aVoiceEffectId == "no_effect")
                {
                    Bass.BASS_StreamFree(fin);
                    return;
                }
                else if (aVoiceEffectId == "monster")
                {
                    // A tempo stream wraps the source. With FREESOURCE set, freeing fout at the
                    // end also frees fin.
                    fout = BassFx.BASS_FX_TempoCreate(fin, BASSFlag.BASS_FX_FREESOURCE | BASSFlag.BASS_STREAM_DECODE);
                    // Pitch is shifted in semitones without changing speed: down 8 here, up 8 for
                    // squirrel, up 1 for autotune and up 2 for robot.
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, -8);
                }
                else if (aVoiceEffectId == "telephone")
                {
                    // Distortion is applied directly on fin, so fout stays fin for the encoding
                    // below.
                    fx = Bass.BASS_ChannelSetFX(fin, BASSFXType.BASS_FX_DX8_DISTORTION, 0);

                    BASS_DX8_DISTORTION fxDistort = new BASS_DX8_DISTORTION();
                    fxDistort.Preset_Default();
                    Bass.BASS_FXSetParameters(fx, fxDistort);
                }
                else if (aVoiceEffectId == "megaphone")
                {
                    fx = Bass.BASS_ChannelSetFX(fin, BASSFXType.BASS_FX_DX8_DISTORTION, 0);

                    BASS_DX8_DISTORTION fxDistort = new BASS_DX8_DISTORTION();
                    fxDistort.fEdge = 75;
                    Bass.BASS_FXSetParameters(fx, fxDistort);

                    // The megaphone stacks an echo at a 50% wet/dry mix on top of the distortion.
                    fx = Bass.BASS_ChannelSetFX(fin, BASSFXType.BASS_FX_DX8_ECHO, 0);

                    BASS_DX8_ECHO fxEcho = new BASS_DX8_ECHO();
                    fxEcho.fWetDryMix = 50;
                    Bass.BASS_FXSetParameters(fx, fxEcho);
                }
                else if (aVoiceEffectId == "autotune")
                {
                    // Autotune chains a small pitch shift, shorter tempo processing windows, and a
                    // compressor, flanger, gargle and EQ, in that order.
                    fout = BassFx.BASS_FX_TempoCreate(fin, BASSFlag.BASS_FX_FREESOURCE | BASSFlag.BASS_STREAM_DECODE);
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, 1);
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_OPTION_SEQUENCE_MS, 50);
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_OPTION_SEEKWINDOW_MS, 8);

                    fx = Bass.BASS_ChannelSetFX(fout, BASSFXType.BASS_FX_DX8_COMPRESSOR, 0);

                    BASS_DX8_COMPRESSOR fxCompression = new BASS_DX8_COMPRESSOR();
                    fxCompression.Preset_HardCommercial(); // Use preset data. It's easiest method.
                    Bass.BASS_FXSetParameters(fx, fxCompression);

                    fx = Bass.BASS_ChannelSetFX(fout, BASSFXType.BASS_FX_DX8_FLANGER, 0);

                    BASS_DX8_FLANGER fxFlanger = new BASS_DX8_FLANGER();
                    fxFlanger.fWetDryMix = 75;
                    fxFlanger.fDepth = 75;
                    Bass.BASS_FXSetParameters(fx, fxFlanger);

                    fx = Bass.BASS_ChannelSetFX(fout, BASSFXType.BASS_FX_DX8_GARGLE, 0);

                    BASS_DX8_GARGLE fxGargle = new BASS_DX8_GARGLE();
                    fxGargle.dwWaveShape = 0;
                    Bass.BASS_FXSetParameters(fx, fxGargle);

                    fx = Bass.BASS_ChannelSetFX(fout, BASSFXType.BASS_FX_DX8_PARAMEQ, 0);

                    BASS_DX8_PARAMEQ fxParamEQ = new BASS_DX8_PARAMEQ();
                    fxParamEQ.Preset_High();
                    Bass.BASS_FXSetParameters(fx, fxParamEQ);
                }
                else if (aVoiceEffectId == "squirrel")
                {
                    fout = BassFx.BASS_FX_TempoCreate(fin, BASSFlag.BASS_FX_FREESOURCE | BASSFlag.BASS_STREAM_DECODE);
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, 8);
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_OPTION_SEQUENCE_MS, 50);
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_OPTION_SEEKWINDOW_MS, 8);
                }
                else if (aVoiceEffectId == "robot")
                {
                    fout = BassFx.BASS_FX_TempoCreate(fin, BASSFlag.BASS_FX_FREESOURCE | BASSFlag.BASS_STREAM_DECODE);
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, 2);

                    fx = Bass.BASS_ChannelSetFX(fout, BASSFXType.BASS_FX_DX8_REVERB, 0);

                    BASS_DX8_REVERB fxReverb = new BASS_DX8_REVERB();
                    Bass.BASS_FXSetParameters(fx, fxReverb);
                }
                else if (aVoiceEffectId == "snail")
                {
                    fout = BassFx.BASS_FX_TempoCreate(fin, BASSFlag.BASS_FX_FREESOURCE | BASSFlag.BASS_STREAM_DECODE);
                    // Tempo -40 plays the recording at 60% speed, so it lasts longer.
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO, -40);
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_OPTION_SEQUENCE_MS, 50);
                    Bass.BASS_ChannelSetAttribute(fout, BASSAttribute.BASS_ATTRIB_TEMPO_OPTION_SEEKWINDOW_MS, 8);

                    // The slowed duration is the original plus 40/60 of it. For example, 6 s
                    // becomes 6 + 4 = 10 s, which equals 6 / 0.6.
                    double relativeSpeedDifference = duration * 40 / 60;
                    double newDuration = duration + relativeSpeedDifference;

                    UpdateRecordingLoopDuration(newDuration);
                }

                Analytics.LogEvent("ComposerVoiceRecordingEffect", "ComposerVoiceRecordingEffectName", aVoiceEffectId);

                // Attaches an encoder to fout that writes to this effect's file. AUTOFREE ties the
                // encoder's lifetime to the channel.
                BassEnc.BASS_Encode_Start(fout, Config.GetRecordingWithEffectFilePath(currentComposition.identifier, aVoiceEffectId), BASSEncode.BASS_ENCODE_AUTOFREE, null, IntPtr.Zero);

                Console.WriteLine("Started");

                // The decode channel only advances when read. Pulling data in chunks of about 30
                // ms feeds the encoder until the stream ends or the encoder stops.
                while (Bass.BASS_ChannelIsActive(fout) == BASSActive.BASS_ACTIVE_PLAYING
                && BassEnc.BASS_Encode_IsActive(fout) == BASSActive.BASS_ACTIVE_PLAYING)
                {
                    int bufL = (int)(Bass.BASS_ChannelSeconds2Bytes(fin, 0.03)); // dBuffer length = 30 ms

                    // Sized in 4-byte floats, so the float buffer holds bufL bytes.
                    float[] buffer = new float[bufL / 4];

                    bufL = Bass.BASS_ChannelGetData(fout, buffer, bufL);
                }
                // Frees the output channel, and with it the encoder and, for tempo effects, the
                // source stream.
                Bass.BASS_StreamFree(fout);

                Console.WriteLine("Finished");

                // Previews the finished file. audioPlayer exists only on the "Record" deck.
                audioPlayer.Play(Config.GetRecordingWithEffectFilePath(currentComposition.identifier, aVoiceEffectId));
            }
        }

        /// <summary>
        /// Safe on any deck: decks without a preview player skip the call.
        /// </summary>
        public void StopVoiceEffectPreview()
        {
            if (audioPlayer != null)
            {
                audioPlayer.Stop();
            }
        }

        /// <summary>
        /// Ends the recording state. A long enough take becomes slot 0's loop with "no_effect"; a
        /// shorter one is discarded and the record button comes back. Either way the song stops and
        /// the record button's tap guard is released.
        /// </summary>
        public void OnTrackFinishedRecording()
        {
            // Stops the pulsing that marked the active recording and hides the flashing button.
            if (this.AnimationIsRunning("Pulse"))
            {
                this.AbortAnimation("Pulse");
            }

            activeRecordBtn.Scale = 0;

            // The take must be strictly longer than MinRecordingLengthInSeconds to be kept.
            if (trackAudioRecorder.Duration() > Config.MinRecordingLengthInSeconds)
            {
                Analytics.LogEvent("ComposerVoiceRecorded", "ComposerVoiceRecordedTime", string.Format("{0}", trackAudioRecorder.Duration()));

                InstrumentTrackLoop trackLoop = trackLoopsLayout.Children[0] as InstrumentTrackLoop;
                trackLoop.SetLoop(new Loop(new Instrument("Record"), "User", trackAudioRecorder.Duration(), "no_effect"));
                trackLoop.SetDeleteButton(true);

                recordBtn.Opacity = 0;

                muteBtn.IsVisible = false;
                activeMuteBtn.IsVisible = false;

                effectsGrid.ShowVoiceEffects();
                effectsGrid.SelectVoiceEffect("no_effect");
            }
            else
            {
                recordBtn.FadeTo(1, 250, Easing.CubicInOut);
            }
            ComposerPage composerPage = this.ParentView.ParentView.ParentView.ParentView.ParentView as ComposerPage;

            composerPage.StopSongWhileRecording();

            // Re-enables the guard set by the record tap, so a new take can start.
            recordBtn.IsEnabled = true;
            recordBtn.IsVisible = true;
        }

        /// <summary>
        /// Highlights the slot at currentLoopIndex if any slot holds a loop, even when that
        /// particular slot is empty. An index past the last slot is skipped.
        /// </summary>
        private void HighlightCurrentLoop()
        {
            if (HasLoops() && currentLoopIndex < trackLoopsLayout.Children.Count)
            {
                InstrumentTrackLoop trackLoop = trackLoopsLayout.Children[currentLoopIndex] as InstrumentTrackLoop;
                trackLoop.Highlight(true);
            }
        }

        /// <summary>
        /// Changes the duration of the loop already in slot 0 and reapplies it so the slot reflects
        /// the new length. Slot 0 must hold a loop.
        /// </summary>
        private void UpdateRecordingLoopDuration(double aDuration)
        {
            InstrumentTrackLoop trackLoop = trackLoopsLayout.Children[0] as InstrumentTrackLoop;
            Loop loop = trackLoop.loop;
            loop.duration = (float)aDuration;

            trackLoop.SetLoop(loop);
        }
    }
}
