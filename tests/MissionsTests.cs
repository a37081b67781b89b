/*
 * Mission tests. The constructor clears both first-time flags, so every test starts without
 * tutorials. They check the mission list and badges, that finishing mission one adds its reward
 * song once, that a mission without a reward adds nothing, and that Mission.Complete reports a
 * completion only the first time and keeps it across a restart.
 */
using System.Linq;
using System.Text.RegularExpressions;
using MusicMaker;
using MusicMaker.Model;
using Xunit;

namespace Tests
{
	public class MissionsTests : AppTest
	{
		public MissionsTests()
		{
			Settings.FirstTimeLaunch = false;
			Settings.FirstTimeInstrumentDrawer = false;
		}

		/// <summary>
		/// Makes the smallest song: one bass loop in the first slot, then through both next screens
		/// to done.
		/// </summary>
		void MakeTheSong()
		{
			Do("tap panel_bass", "drag ITT_1 1", "tap icon_composer_next", "tap icon_composer_next", "tap btn_done");
		}

		[Fact]
		public void FinishingMissionOneEarnsItsRewardSongOnceAndBadgesTheMission()
		{
			Settings.LastMissionIndex = 3;
			Start();
			Do("tap launch_btn", "tap icon_activity_missions");
			var screen = Screen();
			Assert.Equal(16, Regex.Matches(screen, "page \\d+ mission_").Count);
			// LastMissionIndex 3 marks page 4 as current with "*", since the screen numbers pages
			// from 1 and the index counts from 0.
			Assert.Contains("page 4 mission_4_your_bff *", screen);
			Assert.Contains("CustomFontLabel Make a sweet friendship song for your BFF!", screen);
			Assert.Contains("Image bkg_album_bff_sm", screen);
			Assert.DoesNotContain("bg_mission_complete", screen);

			Do("swipe 1", "tap mission_1_livi");
			Assert.IsType<ComposerPage>(global::Start.Phone.VisiblePage);
			// Opening mission 1 sets the zero-based index to 0.
			Assert.Equal(0, Settings.LastMissionIndex);
			MakeTheSong();
			Assert.Equal(new[] { "livi" }, Mission.GetCompleted());
			Assert.Equal("in_this_together", Playlist.Load().identifiers[0]);
			var reward = Composition.Load("in_this_together");
			Assert.Equal(new[] { "in_this_together", "In this Together", "LEGO Friends" }, new[] { reward.coverId, reward.songTitle, reward.songAuthor });
			Assert.IsType<HomePage>(global::Start.Phone.VisiblePage);
			WaitFor("Image bkg_album_in_this_together_lg");

			Do("tap icon_activity_missions");
			Assert.Contains("page 1 mission_1_livi bg_mission_complete *", Screen());
			Assert.Contains("page 2 mission_2_sleepover\n", Screen());
			Do("tap mission_1_livi");
			MakeTheSong();
			Assert.Single(Playlist.Load().identifiers, "in_this_together");
			// Repeating the mission adds only the new song, so the playlist holds the reward and
			// two songs, and the reward appears once.
			Assert.Equal(3, Playlist.Load().identifiers.Count);
			Assert.Single(Regex.Matches(Output, "analytics MissionsCompleted"));
			// The wait gives a late unlock sound time to show up before counting that it played
			// only once.
			Do("wait 1.5");
			Assert.Single(Regex.Matches(Output, "bass play .*unlock"));
		}

		[Fact]
		public void MissionWithoutRewardIsCompletedWithoutAddingASong()
		{
			Start();
			Do("tap launch_btn", "tap icon_activity_missions", "swipe 2");
			Assert.Contains("CustomFontLabel Reward [hidden]", Screen());
			Do("tap mission_2_sleepover");
			MakeTheSong();
			Assert.Equal(new[] { "sleepover" }, Mission.GetCompleted());
			Assert.Single(Playlist.Load().identifiers);
			Assert.Null(Settings.UnlockRewardId);
			Assert.Contains("analytics MissionsCompleted", Output);
		}

		[Fact]
		public void CompletingAMissionIsNewOnlyTheFirstTimeAndKeptAcrossARestart()
		{
			Start();
			var livi = Config.GetMissions()[0];
			// Complete returns true only when it newly completes the mission.
			Assert.True(livi.Complete());
			Assert.False(livi.Complete());

			Start();
			Assert.False(Config.GetMissions()[0].Complete());
			// After the restart, mission 1 stays complete and mission 4 is newly completed, and
			// both are expected in this order.
			Assert.True(Config.GetMissions()[3].Complete());
			Assert.Equal(new[] { "livi", "for_your_bff" }, Mission.GetCompleted());
		}
	}
}
