/*
 * Full-screen page with a header image, a back arrow and a web view that embeds the given video
 * URL. The web view is resized whenever the header's size changes, so that it fills the rest of
 * the screen.
 */
using System.Xml.Serialization;


using Xamarin.Forms;
using MusicMaker.Abstractions;

namespace MusicMaker
{
	public class VideoPage : ContentPage
	{
		public VideoPage (string aYouTubeUrl)
		{
			NavigationPage.SetHasNavigationBar(this, false);

			BackgroundImage = Config.GetScreenHeightSpecificImageFilename("bkg_main");

			StackLayout layers = new StackLayout();
			layers.Orientation = StackOrientation.Vertical;
			layers.Spacing = 0;
			layers.Padding = 0;

			var navigationLayout = new AbsoluteLayout();	// Container for named layers

			// Header
			var bkgSegmentedControl = new FullWidthImage();
			bkgSegmentedControl.Filename = Config.GetScreenWidthSpecificImageFilename("bkg_composer_nav");
			bkgSegmentedControl.Source = ImageSource.FromFile(bkgSegmentedControl.Filename);
			navigationLayout.Children.Add(bkgSegmentedControl);

			// Back arrow
			var backArrow = new Image();
			backArrow.Source = ImageSource.FromFile("icon_composer_back");
			var backArrowTap = new TapGestureRecognizer();
			// Tapping the arrow pops this page off the navigation stack.
			backArrowTap.Tapped += (s, e) => 
			{
				Navigation.PopAsync();
			};
			backArrow.GestureRecognizers.Add(backArrowTap);
			AbsoluteLayout.SetLayoutFlags (backArrow, AbsoluteLayoutFlags.PositionProportional);
			// Placed 2% from the left and centred vertically within the header.
			AbsoluteLayout.SetLayoutBounds(backArrow, new Rectangle (0.02f, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			navigationLayout.Children.Add(backArrow);

			layers.Children.Add(navigationLayout); 

			// Page View
			AbsoluteLayout layerBrowser = new AbsoluteLayout();
			var browser = new CustomWebView();

			var src = new HtmlWebViewSource();
			// The URL is HTML-encoded before it goes into the src attribute, so quote characters
			// become entities instead of ending the attribute.
			string containingHtml = "<embed id=\"yt\" src=\"" + System.Net.WebUtility.HtmlEncode(aYouTubeUrl) + "\" type=\"application/x-shockwave-flash\" width=\"300\" height=\"150\"></embed>";
			src.Html = containingHtml;
			browser.Source = src;

			layerBrowser.Children.Add (browser, new Rectangle (0, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

			layers.Children.Add(layerBrowser); 

			// The browser takes the full screen width and whatever height is left below the
			// header, recalculated each time the header is laid out.
			navigationLayout.SizeChanged += (sender, e) =>
			{
				browser.WidthRequest = App.ScreenSize.Width;
				browser.HeightRequest = App.ScreenSize.Height - navigationLayout.Height;
			};

			this.Content = layers;
		}
	}
}
