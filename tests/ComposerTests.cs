/*
 * Composer tests drag loops into instrument slots, play the mix to a speaker file and save the
 * song to the playlist. They also cover the alert for a blank song and SongProcessor's file output
 * and seeking. Loops reads slot contents from the visible deck, and Mixed and AssertClose turn the
 * source tones into the expected output and compare it within a small error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MusicMaker;
using MusicMaker.Droid;
using MusicMaker.Model;
using Xunit;
using Phone = Start.Phone;

namespace Tests
{
	public class ComposerTests : AppTest
	{
		/// <summary>
		/// Takes the first deck for the instrument in the visible page tree and lists each slot's
		/// loop name, or "-" for an empty slot. For example "ITT_1 - - - - - - -" means only the
		/// first of eight slots is filled.
		/// </summary>
		static string Loops(string instrument)
		{
			var deck = Phone.Tree(Phone.VisiblePage).OfType<InstrumentTrackDeck>().First(d => d.instrument.name == instrument);
			return string.Join(" ", deck.trackLoopsLayout.Children.Cast<InstrumentTrackLoop>().Select(t => t.loop == null ? "-" : t.loop.name));
		}

		/// <summary>
		/// Expected mixer output: the sum is scaled by 1.1/32768, clamped to [-1, 1] and scaled by
		/// 32760. For example 8000 gives 0.26855 × 32760 ≈ 8798, while 16000 + 16000 gives 1.074,
		/// which clamps to 32760.
		/// </summary>
		static short Mixed(params short[] samples)
		{
			return (short)Math.Round(Math.Clamp(1.1 * samples.Sum(s => (int)s) / 32768, -1, 1) * 32760);
		}

		/// <summary>
		/// Lengths must match and no pair may differ by more than 2. DefaultIfEmpty lets two empty
		/// sequences pass.
		/// </summary>
		static void AssertClose(IEnumerable<short> expected, IEnumerable<short> actual)
		{
			Assert.Equal(expected.Count(), actual.Count());
			Assert.InRange(expected.Zip(actual, (e, a) => Math.Abs(e - a)).DefaultIfEmpty().Max(), 0, 2);
		}

		/// <summary>
		/// Reads consecutive byte pairs with BitConverter, and an odd last byte is ignored.
		/// </summary>
		static short[] Shorts(byte[] bytes)
		{
			return Enumerable.Range(0, bytes.Length / 2).Select(i => BitConverter.ToInt16(bytes, 2 * i)).ToArray();
		}

		[Fact]
		public void TwoDraggedLoopsPlayMixedOnTheSpeakerAndNextSavesTheSongFirstInThePlaylist()
		{
			// At amplitude 16000 the two tones' peaks sum past the clamp in Mixed, so clipping is
			// covered too.
			var bass = Tone(440, 3.5, 16000);
			var chorus = Tone(660, 3.5, 16000);
			Assets(("Sounds/Instrument/Bass/ITT_1.wav", Wav(bass)), ("Sounds/Instrument/Chorus/ITT_2.wav", Wav(chorus)));
			var speaker = Path.Combine(home, "speaker.wav");
			Environment.SetEnvironmentVariable("MUSICMAKER_SPEAKER", speaker);
			Start();

			Do("tap launch_btn", "tap panel_bass");
			WaitFor("CustomFontLabel Create Your Song");
			Do("tap Okay", "drag ITT_1 1", "drag ITT_2 1");
			Assert.DoesNotContain("Create Your Song", Screen());
			Assert.Equal("ITT_1 - - - - - - -", Loops("Bass"));
			Do("tap btn_drawer", "tap panel_chorus", "drag ITT_2 1", "back", "tap btn_play");
			WaitFor("highlighted");

			// Splitting on "highlighted" gives one more piece than there are matches, so this
			// expects two highlighted slots, one per track.
			Assert.Equal(2, Screen().Split("highlighted").Length - 1);
			Assert.Contains("Image btn_play [hidden]", Screen());
			// The trailing newline matches only once btn_play is no longer "[hidden]", that is,
			// when playback has ended.
			WaitFor("Image btn_play\n");
			Assert.DoesNotContain("highlighted", Screen());
			// Zip stops at the shorter sequence, and AssertClose also requires the speaker file to
			// have the same length.
			AssertClose(bass.Zip(chorus, (b, c) => Mixed(b, c)), ReadWav(speaker));

			Do("tap icon_composer_next");
			Assert.IsType<ComposerSaveSongPage>(Phone.VisiblePage);
			var id = Playlist.Load().identifiers[0];
			Assert.True(File.Exists(Path.Combine(Documents, id + ".json")));
			var saved = Composition.Load(id);
			Assert.Equal("ITT_1", saved.tracks["Bass"].loops[0].name);
			Assert.Equal("ITT_2", saved.tracks["Chorus"].loops[0].name);
			Assert.Equal(2, saved.tracks.Values.Sum(t => t.loops.Count(l => l != null)));
		}

		[Fact]
		public void DeletingTheOnlyLoopEmptiesItsSlotAndTheBlankSongAlertsOnPlayAndNext()
		{
			// Clearing this flag skips the instrument drawer tutorial, so the drag works right
			// away.
			Settings.FirstTimeInstrumentDrawer = false;
			Start();

			Do("tap launch_btn", "tap panel_bass", "drag ITT_1 2", "tap btn_delete_loop");
			Assert.Equal("- - - - - - - -", Loops("Bass"));
			Do("tap btn_play");
			Assert.Contains("alert: " + L10n.Localize("Alertcreateyoursong"), Screen());
			Do("alert yes", "tap icon_composer_next");
			Assert.Contains("alert: " + L10n.Localize("Alertcreateyoursong"), Screen());
			Do("alert yes");
			Assert.IsType<ComposerPage>(Phone.VisiblePage);
			Assert.Null(Playlist.Load());
			Assert.DoesNotContain("speaker play", Output);
		}

		[Fact]
		public void SongProcessorStartsALoopAtItsSlotAndSeeksIntoItAndBackToTheStart()
		{
			var tone = Tone(441, 1);
			Assets(("Sounds/Instrument/Bass/ITT_1.wav", Wav(tone)));
			Start();
			var instrument = new Instrument("Bass");
			// Slot 0 is null and slot 1 holds ITT_1, so the song starts with silence.
			var composition = new Composition { tracks = new Dictionary<string, Track> { { "Bass", new Track(instrument, new[] { null, new Loop(instrument, "ITT_1", 8.3f) }) } } };

			var task = new SongProcessor(composition).CreateFileAsync("song");
			// The phone has to keep running "wait" commands for the file task to finish.
			while (!task.IsCompleted)
			{
				Do("wait 0.05");
			}
			var adts = File.ReadAllBytes(Path.Combine(Documents, "song.aac"));
			var song = new List<short>();
			// Walks ADTS frames, each starting 0xFF 0xF9, with a 13-bit length spread over bytes 3
			// to 5 and a 7-byte header. For example bytes 0x00, 0x40, 0x20 give 0 | 512 | 1 = 513.
			// The payload is read as raw shorts.
			for (int i = 0, length; i < adts.Length; i += length)
			{
				Assert.Equal(new byte[] { 0xFF, 0xF9 }, adts.Skip(i).Take(2));
				length = (adts[i + 3] & 3) << 11 | adts[i + 4] << 3 | adts[i + 5] >> 5;
				song.AddRange(Shorts(new ArraySegment<byte>(adts, i + 7, length - 7).ToArray()));
			}
			// 732060 shorts = 8.3 s × 44100 frames × 2, so the loop in slot 1 starts one
			// 8.3-second slot in.
			Assert.True(song.Take(732060).All(s => s == 0));
			AssertClose(tone.Select(s => Mixed(s)), song.Skip(732060));

			var processor = new SongProcessor(composition);
			processor.CalculateDuration();
			processor.Prepare(8820);
			// 8800 is 500 ms past the loop's 8300 ms start: 22050 frames, or 44100 shorts, into
			// the tone. A Read after Prepare(8820) gives 8820 shorts.
			processor.SeekTo(8800);
			AssertClose(tone.Skip(44100).Take(8820).Select(s => Mixed(s)), Shorts(processor.Read()));
			processor.SeekTo(0);
			// Seeking back to 0 lands in the empty first slot, so the read is silent.
			Assert.True(Shorts(processor.Read()).All(s => s == 0));
		}
	}
}
