/*
 * Full-screen page with a custom navigation strip whose back icon pops the page off the navigation
 * stack, above a WebView that renders the HTML held in App.termsHtml. The platform navigation bar
 * is hidden so that the strip takes its place.
 */
using Xamarin.Forms;

namespace MusicMaker
{
	public class WebPage : ContentPage
	{
		public string buttonLink;

		public WebPage ()
		{
			NavigationPage.SetHasNavigationBar (this, false);
			BackgroundImage = Config.GetScreenHeightSpecificImageFilename ("bkg_main");

			var topPanelStackLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
			};

			AbsoluteLayout navigationLayout = new AbsoluteLayout ();
			var navigationImg = new Abstractions.FullWidthImage ();
			navigationImg.Filename = Config.GetScreenWidthSpecificImageFilename ("bkg_composer_nav");
			navigationImg.Source = ImageSource.FromFile (navigationImg.Filename);
			navigationLayout.Children.Add (navigationImg);

			Image backButtonHolder = new Image ();
			backButtonHolder.Source = ImageSource.FromFile ("icon_composer_back");
            TapGestureRecognizer tgrBackButton = new TapGestureRecognizer();
			tgrBackButton.Tapped += (s, e) => {
				Navigation.PopAsync ();
			};
			backButtonHolder.GestureRecognizers.Add (tgrBackButton);
			AbsoluteLayout.SetLayoutFlags (backButtonHolder, AbsoluteLayoutFlags.PositionProportional);
			AbsoluteLayout.SetLayoutBounds (backButtonHolder, new Rectangle(0.02f, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			navigationLayout.Children.Add (backButtonHolder);


			topPanelStackLayout.Children.Add (navigationLayout);

			WebView browser = new WebView();
			browser.Source = new HtmlWebViewSource
			{
				Html=App.termsHtml
			};
			topPanelStackLayout.Children.Add (browser);
			// The strip's height is known only after layout, so each size change gives the browser
			// the remaining screen height; a 60-unit strip on a 640-unit screen leaves 580.
			navigationLayout.SizeChanged += (sender, e) => {
				browser.HeightRequest = App.ScreenSize.Height - navigationLayout.Height;
			};

			Content = topPanelStackLayout;
		}
	}
}
