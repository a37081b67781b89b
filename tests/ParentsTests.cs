/*
 * Tests for the parents page, the tutorial videos, localization coverage, first-time tutorial
 * persistence and the network check. The parents tests check that each external link opens only
 * after the leave-app alert is accepted, and that the terms page loads terms.html. The tutorials
 * tests check which video plays and when it stops. Another test scans the source for every literal
 * key passed to Localize. One test reruns the app as a separate console over the same home to show
 * that a seen tutorial stays seen.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using Android.Media;
using MusicMaker;
using MusicMaker.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Phone = Start.Phone;

namespace Tests
{
	public class ParentsTests : AppTest
	{
		/// <summary>
		/// Label texts of the visible page, in tree order.
		/// </summary>
		static string[] Labels()
		{
			return Phone.Tree(Phone.VisiblePage).OfType<CustomFontLabel>().Select(l => l.Text).ToArray();
		}

		/// <summary>
		/// True only if some active MediaPlayer has that Videos/ path as its source and is looping.
		/// </summary>
		static bool Playing(string file)
		{
			return MediaPlayer.Playing.Any(p => p.DataSource == "Videos/" + file && p.Looping);
		}

		[Fact]
		public void ParentsPageShowsTheVersionOpensEachLinkOnlyWhenConfirmedAndShowsTheTerms()
		{
			Settings.FirstTimeLaunch = false;
			Start();
			Do("tap launch_btn", "tap btn_for_parents");

			Assert.Contains("v 1.3.0 (12)", Labels());
			// Each link is tapped twice: declining the alert must not open its URL, and accepting
			// must. Labels of more than one word are quoted in the command.
			foreach (var (link, url) in new[] { ("Support", "http://lego.example/go/9"), ("\"Privacy Policy\"", "http://lego.example/go/7/privacy"), ("\"Cookie Policy\"", "http://lego.example/go/7/cookie"), ("\"Rate us\"", "https://play.google.com/store/apps/details?id=") })
			{
				Do("tap " + link);
				Assert.Contains("alert: You are about to leave the app", Screen());
				Do("alert no");
				Assert.DoesNotContain(url, Output);
				Do("tap " + link, "alert yes");
				Assert.Contains("open URL " + url, Output);
			}

			Do("tap \"Terms of Use\"");
			Assert.IsType<WebPage>(Phone.VisiblePage);
			var webView = Phone.Tree(Phone.VisiblePage).OfType<WebView>().Single();
			var control = ((WebViewRenderer)Platform.GetRenderer(webView)).Control;
			Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "terms.html")), control.Data);
			Assert.True(control.Settings.JavaScriptEnabled);
			Do("tap icon_composer_back");
			Assert.IsType<ParentsPage>(Phone.VisiblePage);
			Do("tap icon_close");
			Assert.IsType<HomePage>(Phone.VisiblePage);
		}

		[Fact]
		public void TutorialsPagePlaysEachVideoInItsDialogUntilOkayOrSleep()
		{
			// Deleting this video from the copied assets checks that its dialog still opens but
			// plays nothing.
			File.Delete(Path.Combine(Assets(), "Videos", "Finish_Your_Song.mp4"));
			Settings.FirstTimeLaunch = false;
			Start();
			Do("tap launch_btn", "tap btn_tutorials");

			Assert.Equal(new[] { "Create Your Song", "Record Your Vocals", "Finish Your Song", "Listen to Your Song" }, Labels());
			Do("tap btn_video 2");
			// The first four labels are the list titles, so the dialog's title comes after them.
			Assert.Contains("Record Your Vocals", Labels().Skip(4));
			Assert.Contains("media play Videos/Record_Your_Vocals.mp4", Output);
			Assert.True(Playing("Record_Your_Vocals.mp4"));
			Do("tap Okay");
			Assert.False(Playing("Record_Your_Vocals.mp4"));
			Assert.Empty(Phone.Tree(Phone.VisiblePage).OfType<TutorialVideoView>());

			Do("tap btn_video 3");
			Assert.False(Playing("Finish_Your_Song.mp4"));
			Do("tap Okay");

			Do("tap btn_video 4");
			Assert.True(Playing("Listen_To_Your_Song.mp4"));
			// Sleeping and resuming must stop the video, close its dialog and leave the page
			// enabled again.
			Do("sleep", "resume");
			Assert.False(Playing("Listen_To_Your_Song.mp4"));
			Assert.Empty(Phone.Tree(Phone.VisiblePage).OfType<TutorialVideoView>());
			Assert.True(Phone.VisiblePage.IsEnabled);
		}

		[Fact]
		public void EveryKeyTheCodeLocalizesHasAnEnglishText()
		{
			Start();
			// Only string literals passed directly to Localize are found, plus the tutorial video
			// titles. Keys built at runtime are not checked.
			var keys = Directory.GetFiles(Path.Combine(RepoRoot, "src"), "*.cs", SearchOption.AllDirectories)
				.SelectMany(f => Regex.Matches(File.ReadAllText(f), @"Localize\s*\(\s*""([^""]*)""").Select(m => m.Groups[1].Value))
				.Concat(Config.GetTutorialVideos().Select(v => v.title)).Distinct().ToList();

			// Guards against the scan silently finding next to nothing.
			Assert.True(keys.Count > 50);
			Assert.DoesNotContain(keys, k => string.IsNullOrEmpty(L10n.Localize(k)));
		}

		[Fact]
		public void AFirstTimeTutorialSeenOnceStaysSeenAfterARestart()
		{
			Start();
			Do("tap launch_btn", "tap panel_bass");
			WaitFor(() => Phone.Tree(Phone.VisiblePage).OfType<TutorialVideoView>().Any());
			Do("tap Okay");

			// A second app run over the same home folder must open the drawer without the tutorial
			// seen above.
			var output = VideoServiceTests.RunConsole(home, "http://127.0.0.1:9/", "tap launch_btn\ntap panel_bass\nwait 1.5\nscreen\nquit\n");
			Assert.Contains("InstrumentLoopView ITT_1", output);
			Assert.DoesNotContain("TutorialVideoView", output);
		}

		[Fact]
		public void NetworkIsAvailableExactlyWhenAnInterfaceOtherThanLoopbackIsUp()
		{
			// Uses the same condition as the Reachability check: an interface that is up and is
			// not loopback.
			Assert.Equal(NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback), Util.IsNetworkConnectionAvailable());
		}
	}
}
