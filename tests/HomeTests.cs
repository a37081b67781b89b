/*
 * Home screen tests. A first launch goes through the composer to home, and a restart opens home
 * with the saved song under the playlist tab. They also check that the promo opens its URL only
 * after the leave-app alert is accepted, that the parents and tutorials pages open modally, and
 * that the reward unlock popup shows once.
 */
using System.Linq;
using MusicMaker;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
	public class HomeTests : AppTest
	{
		[Fact]
		public void FirstLaunchGoesThroughTheComposerToHomeAndARestartOpensHomeWithTheSong()
		{
			Settings.FirstTimeInstrumentDrawer = false;
			Start();
			// On a first launch the promo link is not shown.
			Assert.DoesNotContain("More on LEGO", Screen());

			Do("tap launch_btn");
			Assert.IsType<ComposerPage>(global::Start.Phone.VisiblePage);
			Do("tap panel_bass", "drag ITT_1 1", "tap icon_composer_next", "tap icon_composer_next", "tap btn_done");
			Assert.IsType<HomePage>(global::Start.Phone.VisiblePage);
			// After the song is finished, home must be the only page in the navigation stack, with
			// the composer pages removed.
			Assert.IsType<HomePage>(global::Start.Phone.VisiblePage.Navigation.NavigationStack.Single());
			Assert.False(Settings.FirstTimeLaunch);

			// The second Start stands for a restart, and the settings and playlist are read back
			// from the files under home.
			Start();
			Assert.Contains("More on LEGO", Screen());
			Do("tap launch_btn");
			Assert.IsType<HomePage>(global::Start.Phone.VisiblePage);
			Assert.Contains("TabView nav_composer_active", Screen());
			Assert.DoesNotContain("My Song", Screen());

			Do("tap nav_playlist_inactive");
			var screen = Screen();
			Assert.Contains("TabView nav_composer_inactive", screen);
			Assert.Contains("TabView nav_playlist_active", screen);
			Assert.Contains("Image bkg_album_1_lg", screen);
			Assert.Contains("CustomFontLabel My Song", screen);
			Assert.Contains("CustomFontLabel By Me", screen);
			Assert.Contains("analytics PlaylistVisited", Output);

			Do("tap nav_videos_inactive");
			Assert.Contains("Image icon_party_menu_music", Screen());
			Assert.DoesNotContain("My Song", Screen());
			Do("tap nav_composer_inactive", "tap icon_activity_free_create");
			Assert.IsType<ComposerPage>(global::Start.Phone.VisiblePage);
		}

		[Fact]
		public void PromoOpensItsUrlOnlyWhenTheAlertIsAccepted()
		{
			Settings.FirstTimeLaunch = false;
			string id, url;
			// The scheduled promo id and URL are read before Start, so the test knows which image
			// and URL to expect.
			Config.GetScheduledPromoId(out id, out url);
			Start();
			Assert.Contains("FullWidthImage " + id, Screen());

			Do("tap \"More on LEGO\"");
			Assert.Contains("alert: You are about to leave the app. Continue?", Screen());
			Do("alert no");
			Assert.DoesNotContain("open URL", Output);

			Do("tap \"More on LEGO\"", "alert yes");
			Assert.Contains("open URL " + url, Output);
			Assert.StartsWith("http://promo.example/go/", url);
			Assert.IsType<SplashPage>(global::Start.Phone.VisiblePage);
		}

		[Fact]
		public void ParentsAndTutorialsOpenModallyAndCloseWithTheCloseIcon()
		{
			Settings.FirstTimeLaunch = false;
			Start();
			Do("tap launch_btn", "tap btn_for_parents");
			// The parents page is wrapped in a NavigationPage as the only modal, while the
			// tutorials page is pushed as a modal on its own.
			Assert.IsType<ParentsPage>(((NavigationPage)Application.Current.ModalStack.Single()).CurrentPage);
			Do("tap icon_close");
			Assert.Empty(Application.Current.ModalStack);

			Do("tap btn_tutorials");
			Assert.IsType<TutorialsPage>(Application.Current.ModalStack.Single());
			Do("tap icon_close");
			Assert.Empty(Application.Current.ModalStack);
			Assert.IsType<HomePage>(global::Start.Phone.VisiblePage);
		}

		[Fact]
		public void RewardUnlockPopupShowsTheRewardOnceAndClearsTheSetting()
		{
			Settings.FirstTimeLaunch = false;
			// A pending reward id set before Start makes home show the unlock popup for that
			// reward.
			Settings.UnlockRewardId = "bff";
			Start();
			Do("tap launch_btn");
			WaitFor("Image bkg_album_bff_lg");
			var screen = Screen();
			Assert.Contains("Image bkg_album_bff_lg", screen);
			Assert.Contains("CustomFontLabel New Song", screen);
			Assert.Matches("bass play .*unlock", Output);
			// The setting is cleared once shown, so the popup does not come back.
			Assert.Null(Settings.UnlockRewardId);

			// The popup goes away by itself. Leaving home and coming back must not show it again.
			WaitFor(() => !Screen().Contains("RewardUnlockView"));
			Do("tap icon_activity_missions", "tap icon_close");
			Assert.IsType<HomePage>(global::Start.Phone.VisiblePage);
			Assert.DoesNotContain("RewardUnlockView", Screen());
		}
	}
}
