/*
 * Starts the main activity and checks the splash page, the reported version, the terms HTML
 * against the copy in the build output's Assets folder, bass readiness and the launch button.
 */
using System.IO;
using MusicMaker;
using Xunit;

namespace Tests
{
	public class StartTests : AppTest
	{
		[Fact]
		public void StartingMainActivityShowsTheSplashPageWithVersionAndTerms()
		{
			Start();

			Assert.IsType<SplashPage>(global::Start.Phone.VisiblePage);
			Assert.Equal("1.3.0 (12)", App.Version);
			Assert.Equal(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Assets", "terms.html")), App.termsHtml);
			Assert.True(App.BassReady);
			Assert.Contains("Image launch_btn", Screen());
		}
	}
}
