/*
 * Playlist tests. The constructor writes an 8-second bass loop, 4 s at 440 Hz and then 4 s at 880
 * Hz, and a reward MP3. Song saves a composition with one loop, and StartWith saves a playlist of
 * songs and opens the playlist tab. The tests cover the mini player's ends and stop, seeking on
 * the detail page (checked by frequency on the recorded speaker file), deleting songs, and reward
 * songs that are limited and play their MP3.
 */
using System.IO;
using System.Linq;
using MusicMaker;
using MusicMaker.Model;
using Xunit;

namespace Tests
{
	public class PlaylistTests : AppTest
	{
		/// <summary>
		/// One 417-byte frame: the 4-byte header and 413 zero bytes. The constructor repeats it 38
		/// times.
		/// </summary>
		static readonly byte[] frame = new byte[] { 0xFF, 0xFB, 0x90, 0x64 }.Concat(new byte[413]).ToArray();

		public PlaylistTests()
		{
			Settings.FirstTimeLaunch = false;
			Assets(("Sounds/Instrument/Bass/ITT_1.wav", Wav(Tone(440, 4).Concat(Tone(880, 4)).ToArray())),
				("Rewards/bff.mp3", Enumerable.Repeat(frame, 38).SelectMany(b => b).ToArray()));
		}

		static Composition Song(string id, string cover, string title)
		{
			var song = new Composition { identifier = id, coverId = cover, songTitle = title, songAuthor = "By " + title };
			// The Record track gets one slot and each of the other six gets eight, all empty.
			song.tracks = new[] { "Record", "Bass", "Chorus", "Drums", "Guitar", "Keyboard", "Strings" }.ToDictionary(n => n, n => new Track(new Instrument(n), new Loop[n == "Record" ? 1 : 8]));
			song.tracks["Bass"].loops[0] = new Loop(song.tracks["Bass"].instrument, "ITT_1", 8.3f);
			song.Save();
			return song;
		}

		void StartWith(params Composition[] songs)
		{
			// The playlist order is the order of the arguments.
			new Playlist { identifiers = songs.Select(s => s.identifier).ToList() }.Save();
			Start();
			Do("tap launch_btn", "tap nav_playlist_inactive");
		}

		/// <summary>
		/// Finds home even when a detail page is on top of it.
		/// </summary>
		static HomePage Home
		{
			get { return global::Start.Phone.VisiblePage.Navigation.NavigationStack.OfType<HomePage>().Single(); }
		}

		/// <summary>
		/// Counts sign changes in the first of each pair of shorts over the window. Two crossings
		/// make one cycle, so the frequency is crossings × 44100 / frames / 2. For example 440 Hz
		/// over 2205 frames gives about 44 crossings × 20 / 2 = 440.
		/// </summary>
		static double Frequency(short[] samples, int from, int frames)
		{
			return Enumerable.Range(from + 1, frames - 1).Count(i => (samples[2 * i - 2] < 0) != (samples[2 * i] < 0)) * 44100.0 / frames / 2;
		}

		[Fact]
		public void MiniPlayerPlaysThePlaylistAndDimsNextAndPreviousAtTheEnds()
		{
			StartWith(Song("one", "2", "One"), Song("two", "3", "Two"), Song("bff", "bff", "BFF"));
			Do("tap btn_play");
			Assert.Contains("speaker play", Output);
			var screen = Screen();
			Assert.Contains("Image icon_song_detail_previous [opacity 0.5] [disabled]", screen);
			Assert.Contains("Image btn_play [hidden]", screen);
			// EndsWith means the first song's large cover is the last element on the screen.
			Assert.EndsWith("Image bkg_album_2_lg", screen);

			Do("tap icon_song_detail_next", "tap icon_song_detail_next", "tap icon_song_detail_next");
			// Three next taps stop at index 2, the last of the three songs.
			Assert.Equal(2, Home.playlistIndex);
			Assert.Contains("media play " + Path.Combine(Documents, "reward_bff.mp3"), Output);
			// The short MP3 ends by itself, which leaves next disabled at the end of the list.
			WaitFor(() => !Home.audioPlayer.IsPlaying() && Screen().Contains("Image btn_stop [hidden]"));
			screen = Screen();
			Assert.Contains("Image icon_song_detail_next [opacity 0.5] [disabled]", screen);
			Assert.Contains("Image icon_song_detail_previous\n", screen);

			Do("tap icon_song_detail_previous");
			Assert.True(Home.audioPlayer.IsPlaying());
			Do("tap btn_stop");
			// Stop returns to the first song, not the one that was playing.
			Assert.Equal(0, Home.playlistIndex);
			Assert.False(Home.audioPlayer.IsPlaying());
			Assert.Contains("Image icon_song_detail_previous [opacity 0.5] [disabled]", Screen());
			Do("tap btn_play", "sleep");
			Assert.False(Home.audioPlayer.IsPlaying());
		}

		[Fact]
		public void DetailPageChangesSongAndSeeksThePlayingSongToItsMiddle()
		{
			StartWith(Song("one", "2", "One"), Song("two", "3", "Two"));
			Do("tap Two");
			var screen = Screen();
			Assert.Contains("CustomFontLabel By Two", screen);
			// Tapping a song opens the detail page at that song's page.
			Assert.Contains("page 2 bkg_album_3_lg *", screen);

			Do("tap btn_play", "swipe 1", "tap icon_song_detail_previous");
			Assert.Contains("CustomFontLabel One\n", Screen());
			// Changing songs on the detail page while one plays stops the playback.
			Assert.False(Home.audioPlayer.IsPlaying());
			Do("tap icon_song_detail_next", "tap icon_song_detail_next");
			Assert.Equal(1, Home.playlistIndex);
			Assert.Contains("Image icon_song_detail_next [opacity 0.5]", Screen());
			Do("tap icon_song_detail_previous");
			Assert.Equal(0, Home.playlistIndex);

			var speaker = Path.Combine(Documents, "speaker.wav");
			System.Environment.SetEnvironmentVariable("MUSICMAKER_SPEAKER", speaker);
			// Plays, jumps the slider to the middle, plays a little more and stops, so the speaker
			// file holds audio from before and after the seek.
			Do("tap btn_play", "wait 0.3", "slide 0.5", "wait 0.5", "tap btn_stop");
			var samples = ReadWav(speaker);
			// Each window is 2205 frames, or 0.05 s, and samples.Length / 2 is the frame count.
			var windows = Enumerable.Range(0, samples.Length / 2 / 2205).Select(w => Frequency(samples, w * 2205, 2205)).ToList();
			// The first window above 660 Hz marks the jump into the 880 Hz half. It must come
			// within 70 windows, or 3.5 s.
			int seek = windows.FindIndex(f => f > 660);
			Assert.InRange(seek, 0, 70);
			// The window just before the jump may straddle it, so it is left out.
			Assert.All(windows.Take(seek - 1), f => Assert.InRange(f, 420, 460));
			Assert.All(windows.Skip(seek), f => Assert.InRange(f, 860, 900));
			Assert.True(windows.Count - seek >= 4);

			Do("tap \"Edit Song\"");
			// The song stored the loop in loops[0], and the screen shows it as slot 1.
			Assert.Contains("InstrumentTrackLoop slot 1 ITT_1", Screen());
			Do("tap icon_composer_back");
			Assert.Contains("CustomFontLabel By One", Screen());
		}

		[Fact]
		public void DeletingTheLastTheFirstAndTheOnlySongRemovesThemAndThenGoesHome()
		{
			StartWith(Song("one", "2", "One"), Song("two", "3", "Two"), Song("three", "4", "Three"));
			Do("tap Three", "tap icon_delete_song", "alert no");
			Assert.Equal(3, Playlist.Load().identifiers.Count);

			Do("tap icon_delete_song", "alert yes");
			Assert.Equal(new[] { "one", "two" }, Playlist.Load().identifiers);
			// Deleting a song also removes its json file from Documents.
			Assert.False(File.Exists(Path.Combine(Documents, "three.json")));
			// After the last song is deleted, the detail page moves to the first song.
			Assert.Contains("CustomFontLabel One\n", Screen());
			Assert.DoesNotContain("bkg_album_4_lg", Screen());

			Do("tap icon_delete_song", "alert yes");
			Assert.Equal(new[] { "two" }, Playlist.Load().identifiers);
			var screen = Screen();
			Assert.Contains("CustomFontLabel Two\n", screen);
			Assert.Contains("page 1 bkg_album_3_lg *", screen);
			Assert.DoesNotContain("page 2", screen);

			Do("tap icon_delete_song", "alert yes");
			Assert.Empty(Playlist.Load().identifiers);
			// Deleting the only song leaves the playlist empty and returns to home.
			Assert.IsType<HomePage>(global::Start.Phone.VisiblePage);
			Assert.DoesNotContain("Two", Screen());
		}

		[Fact]
		public void RewardSongCannotBeEditedDeletedOrDownloadedAndPlaysItsMp3()
		{
			StartWith(Song("bff", "bff", "BFF"), Song("one", "2", "One"));
			Do("tap BFF");
			var screen = Screen();
			Assert.DoesNotContain("Edit Song", screen);
			Assert.Contains("Image icon_delete_song [hidden]", screen);
			Assert.Contains("Image icon_song_detail_download [hidden]", screen);

			Do("tap btn_play");
			Assert.Contains("media play " + Path.Combine(Documents, "reward_bff.mp3"), Output);
			WaitFor(() => !Home.audioPlayer.IsPlaying() && Screen().Contains("Image btn_stop [hidden]"));

			Do("swipe 2");
			// The second song is not a reward, so its delete icon is shown again.
			Assert.Contains("Image icon_delete_song\n", Screen());
		}
	}
}
