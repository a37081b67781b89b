/*
 * Records vocals in the app from a WAV file that Mic writes and names through MUSICMAKER_MIC. The
 * tests then check the loop slot text, the recording files in Documents, the effect buttons and,
 * in one case, what the speaker WAV received. Id takes the recording's identifier from the only
 * *_recording.wav file, so it fails when there are none or several; the Config paths built from
 * that identifier locate the recording and its effect files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MusicMaker;
using Xunit;

namespace Tests
{
	public class VocalsTests : AppTest
	{
		short[] Mic(double seconds)
		{
			// Returns the samples so tests can compare them with what was recorded.
			var voice = Tone(300, seconds);
			var mic = Path.Combine(home, "mic.wav");
			File.WriteAllBytes(mic, Wav(voice));
			Environment.SetEnvironmentVariable("MUSICMAKER_MIC", mic);
			return voice;
		}

		string Id()
		{
			return Path.GetFileName(Directory.GetFiles(Documents, "*_recording.wav").Single()).Replace("_recording.wav", "");
		}

		[Fact]
		public void RecordingKeepsAFiveSecondUserLoopWhoseEffectIsWrittenPreviewedAndDeletedWithIt()
		{
			var voice = Mic(5);
			Settings.FirstTimeInstrumentDrawer = false;
			Start();

			Do("tap launch_btn", "tap panel_record");
			WaitFor("CustomFontLabel Record Your Vocals");
			Do("tap Okay");
			WaitFor("Label Use your headphones to record your vocals!");
			// The mic file holds 5 seconds, and the slot below shows a 5.00s loop even though 6.5
			// seconds pass before stopping.
			Do("tap Okay", "tap btn_record", "wait 6.5", "tap btn_record_flash");

			var recording = Config.GetRecordingFilePath(Id());
			Assert.Contains("slot 1 User no_effect 5.00s", Screen());
			// Bytes 40 to 43 of a 44-byte WAV header hold the data size, which is two bytes per
			// 16-bit sample.
			Assert.Equal(voice.Length * 2, BitConverter.ToInt32(File.ReadAllBytes(recording), 40));
			Assert.Equal(voice, ReadWav(recording));
			var effects = Config.GetVoiceEffects().Select(e => "icon_voice_" + e + (e == "no_effect" ? "_selected" : "_normal"));
			// There is one icon per effect, in Config order, with only no_effect selected.
			Assert.Equal(effects, Regex.Matches(Screen(), @"Image (icon_voice_\w+)\n").Select(m => m.Groups[1].Value));

			// Marks the current end of the output so that only output after the tap is checked for
			// playback.
			var played = Output.Length;
			Do("tap icon_voice_robot_normal");
			var effect = Config.GetRecordingWithEffectFilePath(Id(), "robot");
			// The robot effect file holds the recording's samples without the 44-byte header.
			Assert.Equal(File.ReadAllBytes(recording).Skip(44), File.ReadAllBytes(effect));
			Assert.Contains("slot 1 User robot 5.00s", Screen());
			Assert.Contains("Image icon_voice_robot_selected", Screen());
			Assert.Contains("speaker play", Output.Substring(played));

			// Deleting the loop removes both files and brings back the record button.
			Do("tap btn_delete_loop");
			Assert.False(File.Exists(recording));
			Assert.False(File.Exists(effect));
			Assert.Contains("slot 1 empty", Screen());
			Assert.Matches(@"Image btn_record\n", Screen());
		}

		[Fact]
		public void AThreeSecondRecordingIsRefused()
		{
			Mic(3);
			Settings.FirstTimeInstrumentDrawer = false;
			Settings.FirstTimeVoiceDrawer = false;
			Start();

			// A 3-second mic file recorded over 4 seconds leaves the slot empty and the effects
			// hidden.
			Do("tap launch_btn", "tap panel_record", "tap btn_record", "wait 4", "tap btn_record_flash");

			Assert.Contains("slot 1 empty", Screen());
			Assert.Matches(@"Image btn_record\n", Screen());
			Assert.Contains("VoiceEffects [hidden]", Screen());
		}

		[Fact]
		public void AMutedRecordingPlaysTheSongSilentlyAndSnailReplacesRobotWithALoopAt60PercentTempo()
		{
			Assets(("Sounds/Instrument/Bass/ITT_1.wav", Wav(Tone(440, 1))));
			var speaker = Path.Combine(home, "speaker.wav");
			Environment.SetEnvironmentVariable("MUSICMAKER_SPEAKER", speaker);
			Mic(4.5);
			Settings.FirstTimeInstrumentDrawer = false;
			Settings.FirstTimeVoiceDrawer = false;
			Start();

			// btn_audio_normal is tapped before recording; afterwards the speaker WAV holds 88200
			// samples, all zero.
			Do("tap launch_btn", "tap panel_bass", "drag ITT_1 1", "tap btn_drawer", "tap panel_record", "tap btn_audio_normal", "tap btn_record", "wait 5.8", "tap btn_record_flash");
			var song = ReadWav(speaker);
			Assert.Equal(88200, song.Length);
			Assert.True(song.All(s => s == 0));

			Do("tap icon_voice_robot_normal", "tap icon_voice_snail_normal");
			// Snail stretches the 4.5-second loop to 60% tempo, so 4.5 / 0.6 gives 7.5 seconds,
			// and its file replaces the robot file.
			Assert.Contains("slot 1 User snail 7.50s", Screen());
			Assert.False(File.Exists(Config.GetRecordingWithEffectFilePath(Id(), "robot")));
			Assert.True(File.Exists(Config.GetRecordingWithEffectFilePath(Id(), "snail")));
		}
	}
}
