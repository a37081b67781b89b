/*
 * The home screen. A header holds the parents and tutorials buttons, and three tabs switch between
 * the composer launcher, the saved-song playlist with its mini-player, and the party-mode video
 * lists. The playlist is reloaded from storage every time the page appears: the song rows are
 * rebuilt and playlistIndex is kept within range. audioPlayer, compositions and playlistIndex are
 * public and shared with MiniPlayer and PlaylistDetailPage, which receive this page. Each
 * party-mode button fetches a remote video list and replaces the list shown. A pending reward
 * unlock is shown once when the page appears.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using MusicMaker.Abstractions;
using MusicMaker.Droid;
using MusicMaker.Model;
using Xamarin.Forms;

namespace MusicMaker
{
	public class HomePage : ContentPage
	{
		/// <summary>
		/// One player for the whole screen. MiniPlayer and PlaylistDetailPage reach it through this
		/// page.
		/// </summary>
		public AudioPlayer audioPlayer;
		public List<Composition> compositions;
		/// <summary>
		/// After each reload, LoadPlaylist resets this to 0 when it points past the end of the
		/// list.
		/// </summary>
		public int playlistIndex;

		private AbsoluteLayout pageLayout;
		private TabView composerTab, playlistTab, videosTab;
		private View composerLayout, playlistLayout, videosLayout;
		private StackLayout songsLayout;
		private StackLayout videosListLayout;
		private MiniPlayer miniPlayer;
		private Playlist playlist;

		public HomePage()
		{
			audioPlayer = new AudioPlayer();
			compositions = new List<Composition>();

			NavigationPage.SetHasNavigationBar(this, false);
			BackgroundImage = Config.GetScreenHeightSpecificImageFilename("bkg_main");

			pageLayout = new AbsoluteLayout();

			var mainLayout = new StackLayout { Spacing = 0 };

			var headerLayout = new AbsoluteLayout { Padding = 8 };
			headerLayout.Children.Add(new Image { Source = ImageSource.FromFile("bkg_header"), Aspect = Aspect.Fill }, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

			headerLayout.Children.Add(CreateButton("btn_for_parents", () => Navigation.PushModalAsync(new NavigationPage(new ParentsPage()))),
				new Rectangle(0, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);
			headerLayout.Children.Add(CreateButton("btn_tutorials", () => Navigation.PushModalAsync(new TutorialsPage())),
				new Rectangle(1, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

			mainLayout.Children.Add(headerLayout);

			var tabsLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HeightRequest = 48 };
			composerTab = CreateTab("nav_composer_active", "nav_composer_inactive", tabsLayout);
			playlistTab = CreateTab("nav_playlist_active", "nav_playlist_inactive", tabsLayout);
			videosTab = CreateTab("nav_videos_active", "nav_videos_inactive", tabsLayout);
			mainLayout.Children.Add(tabsLayout);

			composerLayout = CreateComposerLayout();
			mainLayout.Children.Add(composerLayout);

			songsLayout = new StackLayout { Padding = 8, Spacing = 8 };
			playlistLayout = new ScrollView { Content = songsLayout, HeightRequest = App.ScreenSize.Height / 2 };
			mainLayout.Children.Add(playlistLayout);

			videosLayout = CreateVideosLayout();
			mainLayout.Children.Add(videosLayout);

			pageLayout.Children.Add(mainLayout, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

			miniPlayer = new MiniPlayer(this);
			pageLayout.Children.Add(miniPlayer);
			// When the App object sends its "OnSleep" message, any playback still running is
			// stopped.
			MessagingCenter.Subscribe<App>(this, "OnSleep", (sender) => {
				if (miniPlayer.IsPlaying())
				{
					miniPlayer.Stop();
				}
			});

			Content = pageLayout;

			// This call must come last, because SelectTab reads all three tabs, all three layouts
			// and miniPlayer.
			SelectTab(composerTab);
		}

		private TabView CreateTab(string aActiveImageFilename, string aInactiveImageFilename, StackLayout aTabsLayout)
		{
			var tab = new TabView(aActiveImageFilename, aInactiveImageFilename);
			// Each of the three tabs is one third of the screen width.
			tab.WidthRequest = App.ScreenSize.Width / 3;
			var tabTap = new TapGestureRecognizer();
			tabTap.Tapped += (s, e) => {
				App.PlaySoundEffect("btn_press");
				SelectTab(tab);
			};
			tab.GestureRecognizers.Add(tabTap);
			aTabsLayout.Children.Add(tab);
			return tab;
		}

		private void SelectTab(TabView aTab)
		{
			foreach (var tab in new[] { composerTab, playlistTab, videosTab })
			{
				// Toggle runs only where a tab's active flag disagrees with whether it is the
				// chosen tab. This way only aTab is toggled on, and other active tabs are toggled
				// off.
				if (tab.active != (tab == aTab))
				{
					tab.Toggle();
				}
			}

			composerLayout.IsVisible = aTab == composerTab;
			playlistLayout.IsVisible = aTab == playlistTab;
			// The mini-player is visible only while the playlist tab is showing.
			miniPlayer.IsVisible = aTab == playlistTab;
			videosLayout.IsVisible = aTab == videosTab;

			if (aTab == playlistTab)
			{
				Analytics.LogEvent(Analytics.PlaylistVisited);
			}
		}

		private View CreateComposerLayout()
		{
			var layout = new AbsoluteLayout { HeightRequest = App.ScreenSize.Height / 2 };
			layout.Children.Add(new Image { Source = ImageSource.FromFile(Config.GetTabletSpecificImageFilename("bkg_mission_modes")), Aspect = Aspect.Fill }, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

			layout.Children.Add(CreateButton("icon_activity_free_create", () => Navigation.PushAsync(new ComposerPage(null))),
				new Rectangle(0.25, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);
			layout.Children.Add(CreateButton("icon_activity_missions", () => Navigation.PushAsync(new MissionsPage())),
				new Rectangle(0.75, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

			return layout;
		}

		private View CreateVideosLayout()
		{
			var layout = new StackLayout { Spacing = 8 };

			var modesLayout = new AbsoluteLayout { HeightRequest = 120 };
			modesLayout.Children.Add(new Image { Source = ImageSource.FromFile(Config.GetTabletSpecificImageFilename("bkg_party_modes")), Aspect = Aspect.Fill }, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
			AddPartyMode(modesLayout, "icon_party_menu_music", 0.1, Analytics.PartyModeMusicVideosVisited, Config.GetMusicVideosAsync);
			AddPartyMode(modesLayout, "icon_party_menu_karaoke", 0.5, Analytics.PartyModeKaraokeVideosVisited, Config.GetKaraokeVideosAsync);
			AddPartyMode(modesLayout, "icon_party_menu_dance", 0.9, Analytics.PartyModeDanceVideosVisited, Config.GetDanceVideosAsync);
			layout.Children.Add(modesLayout);

			videosListLayout = new StackLayout { Padding = 8, Spacing = 8 };
			layout.Children.Add(new ScrollView { Content = videosListLayout, HeightRequest = App.ScreenSize.Height / 2 });

			return layout;
		}

		/// <summary>
		/// The image acts as a button: the press sound plays first, then the action runs.
		/// </summary>
		private Image CreateButton(string aImageFilename, Func<Task> aTapped)
		{
			var button = new Image { Source = ImageSource.FromFile(aImageFilename) };
			var tap = new TapGestureRecognizer();
			tap.Tapped += async (s, e) => {
				App.PlaySoundEffect("btn_press");
				await aTapped();
			};
			button.GestureRecognizers.Add(tap);
			return button;
		}

		/// <summary>
		/// aX is the horizontal proportional position inside the strip, with 0.1, 0.5 and 0.9 used
		/// for the three modes.
		/// </summary>
		private void AddPartyMode(AbsoluteLayout aLayout, string aImageFilename, double aX, string aEventName, Func<Task<List<RemoteVideo>>> aGetVideos)
		{
			var modeBtn = CreateButton(aImageFilename, async () => {
				Analytics.LogEvent(aEventName);

				List<RemoteVideo> videos;
				try
				{
					videos = await aGetVideos();
				}
				catch (Exception)
				{
					videos = new List<RemoteVideo>();
				}

				// The list from the previously tapped mode is cleared before the new videos are
				// added.
				videosListLayout.Children.Clear();
				foreach (var video in videos)
				{
					videosListLayout.Children.Add(CreateVideoRow(video));
				}
			});
			aLayout.Children.Add(modeBtn, new Rectangle(aX, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);
		}

		private View CreateVideoRow(RemoteVideo aVideo)
		{
			var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 8 };
			// Thumb must be an absolute URI; otherwise the Uri constructor throws while the row is
			// built.
			row.Children.Add(new Image { Source = ImageSource.FromUri(new Uri(aVideo.Thumb)), WidthRequest = 96, HeightRequest = 54 });
			row.Children.Add(new CustomFontLabel { FontName = "LegoBFF", FontSize = 18, TextColor = Color.White, YAlign = TextAlignment.Center, Text = aVideo.Title });

			var rowTap = new TapGestureRecognizer();
			rowTap.Tapped += (s, e) => {
				App.PlaySoundEffect("btn_press");
				Analytics.LogEvent(Analytics.PartyModeVideoWatched, Analytics.PartyModeVideoTitle, aVideo.Title);

				// The video is opened in VideoActivity, with the id passed under the "videoId"
				// extra.
				var intent = new Intent(Forms.Context, typeof(VideoActivity));
				intent.PutExtra("videoId", aVideo.Id);
				Forms.Context.StartActivity(intent);
			};
			row.GestureRecognizers.Add(rowTap);
			return row;
		}

		private View CreateSongRow(Composition aComposition)
		{
			var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 8 };
			row.Children.Add(new Image { Source = ImageSource.FromFile(Config.GetAlbumCoverPath(aComposition.coverId)), WidthRequest = 48, HeightRequest = 48 });

			var infoLayout = new StackLayout { Spacing = 0 };
			infoLayout.Children.Add(new CustomFontLabel { FontName = "LegoBFF", FontSize = 20, TextColor = Color.White, LineBreakMode = LineBreakMode.TailTruncation, Text = aComposition.songTitle });
			infoLayout.Children.Add(new CustomFontLabel { FontName = "SansaSoftStd-Normal", FontSize = 14, TextColor = Color.White, LineBreakMode = LineBreakMode.TailTruncation, Text = aComposition.songAuthor });
			row.Children.Add(infoLayout);

			var rowTap = new TapGestureRecognizer();
			rowTap.Tapped += async (s, e) => {
				App.PlaySoundEffect("btn_press");
				// The mini-player is stopped before the detail page opens, which receives the full
				// list and the tapped song.
				miniPlayer.Stop();
				await Navigation.PushAsync(new PlaylistDetailPage(this, playlist, compositions, aComposition));
			};
			row.GestureRecognizers.Add(rowTap);
			return row;
		}

		private void LoadPlaylist()
		{
			// Without a saved playlist, an empty one is used, and the song list comes out empty.
			playlist = Playlist.Load() ?? new Playlist();
			compositions = new List<Composition>();

			if (playlist.identifiers != null)
			{
				foreach (var identifier in playlist.identifiers)
				{
					// Identifiers whose composition fails to load are skipped, so compositions can
					// be shorter than identifiers.
					var composition = Composition.Load(identifier);
					if (composition != null)
					{
						compositions.Add(composition);
					}
				}
			}

			// For example, an index of 3 with only 2 songs left becomes 0. With no songs at all,
			// the index also becomes 0.
			if (playlistIndex >= compositions.Count)
			{
				playlistIndex = 0;
			}

			songsLayout.Children.Clear();
			foreach (var composition in compositions)
			{
				songsLayout.Children.Add(CreateSongRow(composition));
			}
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			LoadPlaylist();
			// Playback started elsewhere, such as on the detail page, may still be running. The
			// mini-player is set to match.
			if (audioPlayer.IsPlaying())
			{
				miniPlayer.WillPlaySong();
			}
			else
			{
				miniPlayer.Stop();
			}

			if (Settings.UnlockRewardId != null)
			{
				var rewardUnlockView = new RewardUnlockView(Settings.UnlockRewardId);
				// The setting is cleared before the await, so the unlock is shown only once even
				// if the page appears again meanwhile.
				Settings.UnlockRewardId = null;
				pageLayout.Children.Add(rewardUnlockView, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

				await rewardUnlockView.Show();

				// The overlay is removed only after Show has finished.
				pageLayout.Children.Remove(rewardUnlockView);
			}
		}
	}
}
