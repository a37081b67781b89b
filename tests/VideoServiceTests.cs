/*
 * Checks the video screens against a JSON catalogue read once from the repository, which supplies
 * the expected titles, image URLs, formats and kill-switch text. Some tests drive the app
 * in-process after UseVideoService. Others run the Start console app as a child process with HOME
 * and an API URL set, feed it newline-separated commands on standard input and inspect its
 * combined output. RunConsoleWithService pairs that child with a video service process on a free
 * port and also returns the service's log, so a test can count requests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MusicMaker.Abstractions;
using Newtonsoft.Json.Linq;
using Xunit;
using Activity = Android.App.Activity;
using Phone = Start.Phone;

namespace Tests
{
	public class VideoServiceTests : AppTest
	{
		static readonly JObject catalogue = JObject.Parse(File.ReadAllText(Path.Combine(RepoRoot, "stubs/VideoService/catalogue.json")));

		public static string RunConsole(string home, string apiUrl, string commands)
		{
			var info = new ProcessStartInfo("dotnet", Path.Combine(RepoRoot, "start/bin/Debug/net10.0/Start.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			info.Environment["HOME"] = home;
			info.Environment["MUSICMAKER_API_URL"] = apiUrl;
			using (var process = Process.Start(info))
			{
				// Closing standard input after the commands lets the child see the end of its
				// input.
				process.StandardInput.Write(commands);
				process.StandardInput.Close();
				// Both streams are read asynchronously before waiting, so a full pipe cannot stall
				// the child while it is waited on.
				var output = process.StandardOutput.ReadToEndAsync();
				var error = process.StandardError.ReadToEndAsync();
				// After 15 seconds the whole process tree is killed before the assertion fails, so
				// no child is left running.
				bool exited = process.WaitForExit(15000);
				if (!exited)
				{
					process.Kill(true);
				}
				Assert.True(exited);
				Assert.Equal(0, process.ExitCode);
				// Standard output comes first, then standard error.
				return output.Result + error.Result;
			}
		}

		(string output, string log) RunConsoleWithService(string killSwitch, string commands)
		{
			int port = FreePort();
			var server = StartVideoService(port, killSwitch);
			try
			{
				var output = RunConsole(home, "http://127.0.0.1:" + port + "/", commands);
				// The service is killed before its log is read, so ReadToEnd can reach the end of
				// the stream; the finally block kills it again if the console run throws.
				server.Kill();
				return (output, server.StandardOutput.ReadToEnd());
			}
			finally
			{
				server.Kill();
			}
		}

		static string[] Rows()
		{
			// Gives the names of labels and of images whose name is a URL, in tree order, to match
			// the expected image-then-title pairs.
			return Phone.Tree(Phone.VisiblePage).Where(e => e is CustomFontLabel || e is Xamarin.Forms.Image && Phone.Name(e).StartsWith("http")).Select(Phone.Name).ToArray();
		}

		static JToken[] Videos(string category)
		{
			return catalogue["videos"].Where(v => (string)v["Category"] == category).ToArray();
		}

		[Fact]
		public void EachPartyModeListsItsCatalogueVideosAndAVideoPlaysItsMediumMp4()
		{
			MusicMaker.Settings.FirstTimeLaunch = false;
			UseVideoService();
			Start();
			Do("tap launch_btn", "tap nav_videos_inactive");

			foreach (var mode in new[] { "music", "karaoke", "dance" })
			{
				// The expected rows are each video's large image URL followed by its title, in
				// catalogue order.
				var expected = Videos(mode + " video").SelectMany(v => new[] { (string)v["ImageLarge"], (string)v["Title"] }).ToArray();
				Do("tap icon_party_menu_" + mode);
				WaitFor(() => Rows().Length > 0);
				Assert.Equal(expected, Rows());
			}

			var video = Videos("dance video")[1];
			Do("tap \"" + video["Title"] + "\"");
			Assert.Contains("activity VideoActivity videoId=" + video["Id"], Output);
			var activity = Assert.IsType<MusicMaker.Droid.VideoActivity>(Activity.Foreground);
			// Only the Mp4 format in Medium quality is expected to play.
			var url = (string)video["Formats"].Single(f => (string)f["Format"] == "Mp4" && (string)f["Quality"] == "Medium")["Url"];
			WaitFor(() => Output.Contains("video play " + url));
			Assert.Contains("VideoView uri=" + url + " playing", Screen());
			Do("back");
			// Going back finishes the video activity and returns MainActivity to the foreground.
			Assert.True(activity.IsFinishing);
			Assert.IsType<MusicMaker.Droid.MainActivity>(Activity.Foreground);
		}

		[Fact]
		public void VideoActivityFinishesByItselfWithoutAMediumMp4()
		{
			MusicMaker.Settings.FirstTimeLaunch = false;
			UseVideoService();
			Start();
			Do("tap launch_btn", "tap nav_videos_inactive", "tap icon_party_menu_dance");
			WaitFor(() => Rows().Length > 0);
			// Freeze Dance, with id dance-03, is expected to lack a Medium Mp4, so the activity
			// ends without playing anything.
			Do("tap \"Freeze Dance\"");

			WaitFor(() => Output.Contains("activity finished VideoActivity"));
			Assert.Contains("activity VideoActivity videoId=dance-03", Output);
			Assert.DoesNotContain("video play", Output);
			Assert.IsType<MusicMaker.Droid.MainActivity>(Activity.Foreground);
		}

		[Fact]
		public void TheKillSwitchShowsTheServiceTextAndEndsTheApp()
		{
			// Kill switch 1 makes the app show an alert with the catalogue's kill-switch text, and
			// accepting the alert ends the process.
			var output = RunConsoleWithService("1", "wait 4\nscreen\nalert yes\nwait 1\nscreen\nquit\n").output;

			var text = (string)catalogue["configuration"]["commonconfigurations"]["appdialogue"]["customvalues"]["killswitchtext"];
			Assert.Contains("alert:  | " + text, output);
			Assert.EndsWith("process killed", output.TrimEnd());
		}

		[Fact]
		public void TheVideoListIsAskedForOnceAndKeptForTheOtherModes()
		{
			MusicMaker.Settings.FirstTimeLaunch = false;
			var (output, log) = RunConsoleWithService(null, "tap launch_btn\ntap nav_videos_inactive\ntap icon_party_menu_music\nwait 3\ntap icon_party_menu_dance\nwait 2\nscreen\nquit\n");

			Assert.Contains("CustomFontLabel " + Videos("dance video")[0]["Title"], output);
			// Visiting music and then dance must send exactly one search request.
			Assert.Single(log.Split('\n'), l => l.StartsWith("POST /search"));
		}

		[Fact]
		public void AnUnreachableServiceGivesAnEmptyVideoList()
		{
			MusicMaker.Settings.FirstTimeLaunch = false;
			// With no service on that loopback port, the menu still shows, with no video labels
			// and no crash.
			var output = RunConsole(home, "http://127.0.0.1:9/", "tap launch_btn\ntap nav_videos_inactive\ntap icon_party_menu_music\nwait 0.5\nscreen\nquit\n");

			Assert.Contains("Image icon_party_menu_music", output);
			Assert.DoesNotContain("CustomFontLabel", output);
			Assert.DoesNotContain("crash", output);
		}
	}
}
