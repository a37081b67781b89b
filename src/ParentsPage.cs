using System;
using Xamarin.Forms;
using MusicMaker.Abstractions;

namespace MusicMaker
{
	public class ParentsPage : ContentPage
	{
		AbsoluteLayout pageLayout;
		Image doneBtn;
		AbsoluteLayout navigationLayout;

		public ParentsPage ()
		{
			// The navigation bar is hidden, so the close icon below provides the way back.
			NavigationPage.SetHasNavigationBar (this, false);
			// Config chooses the background image according to screen height.
			BackgroundImage = Config.GetScreenHeightSpecificImageFilename("bkg_main");

			// The AbsoluteLayout lets each child be placed in proportional coordinates, and
			// clipping keeps oversized children inside the page.
			pageLayout = new AbsoluteLayout {IsClippedToBounds=true};

			#region TOP NAV

			// Holds items at top of the nav bar
			navigationLayout = new AbsoluteLayout { Padding = 8 };

			doneBtn = new Image { Source = ImageSource.FromFile ("icon_close") };
			var doneTapGesture = new TapGestureRecognizer ();
			// The click sound starts before the modal pop is awaited, so it plays while the page
			// is being dismissed.
			doneTapGesture.Tapped += async (s, e) => {
				App.PlaySoundEffect("btn_press");
				await Navigation.PopModalAsync();
			};
			doneBtn.GestureRecognizers.Add (doneTapGesture);
			AbsoluteLayout.SetLayoutFlags (doneBtn, AbsoluteLayoutFlags.PositionProportional);
			// With PositionProportional, .01 and .10 are fractions of the free space in the bar,
			// which puts the icon near the left edge just below the top.
			AbsoluteLayout.SetLayoutBounds (doneBtn, new Rectangle (.01f, .10f, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			navigationLayout.Children.Add(doneBtn);

			// Position the bar at the top
			AbsoluteLayout.SetLayoutFlags (navigationLayout, AbsoluteLayoutFlags.WidthProportional);
			// A width of 1 with WidthProportional spans the full page width, and the height
			// follows the content.
			AbsoluteLayout.SetLayoutBounds (navigationLayout, new Rectangle (0, 0, 1, AbsoluteLayout.AutoSize));
			pageLayout.Children.Add (navigationLayout);

			#endregion

			#region Long Names

			var copyrightLabel = new CustomFontLabel {
				FontName = "LegoBFF",
				FontAttributes = FontAttributes.Bold,
				XAlign = TextAlignment.Center,
				FontSize = 12,
				TextColor = Color.White,
				Text = "LEGO and the LEGO logo are trademarks of the LEGO Group.\n(c) 2015 The LEGO Group. All rights reserved."
			};
			AbsoluteLayout.SetLayoutFlags (copyrightLabel , AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
			// The notice is centred (.5), takes 90% of the page width, and sits 99% of the way
			// down, so it rests at the bottom.
			AbsoluteLayout.SetLayoutBounds (copyrightLabel , new Rectangle (.5, .99, .9, AbsoluteLayout.AutoSize));
			pageLayout.Children.Add (copyrightLabel );

			var versionLabel = new CustomFontLabel {
				FontName = "LegoBFF",
				XAlign = TextAlignment.Center,
				FontSize = 20,
				TextColor = Color.White,
				Text = string.Format("v {0}", App.Version)
			};
			pageLayout.Children.Add (versionLabel);

			// The version label is placed only once it has a size, because its Y depends on its
			// own height and on the notice's Y. For example, a notice at Y 700 and a label 24 high
			// give Y = 700 - 24 - 8 = 668, which leaves an 8-unit gap. Only X is proportional, so
			// .5 centres it horizontally.
			versionLabel.SizeChanged += (object sender, EventArgs e) => {
				AbsoluteLayout.SetLayoutFlags (versionLabel, AbsoluteLayoutFlags.XProportional);
				AbsoluteLayout.SetLayoutBounds (versionLabel, new Rectangle (.5, copyrightLabel.Y - versionLabel.Height - 8, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

			};

			#endregion

			#region Buttons

			Grid buttonGrid = new Grid { 
				RowSpacing = 16, 
				ColumnSpacing = 16,
				Padding = new Thickness (8, 8)
			};
			// The same auto-height RowDefinition is added three times, giving rows 0, 1 and 3. Row
			// 2 uses the default star height and acts as a spacer between the link buttons and the
			// rate row.
			RowDefinition buttonRowDef = new RowDefinition { Height = GridLength.Auto };
			buttonGrid.RowDefinitions.Add (buttonRowDef);
			buttonGrid.RowDefinitions.Add (buttonRowDef);
			buttonGrid.RowDefinitions.Add (new RowDefinition ());
			buttonGrid.RowDefinitions.Add (buttonRowDef);
			int fontSize = 20;
			// Tablets use font size 15 instead of 20 for the four link labels, while the rate
			// label keeps 20.
			if (Device.Idiom == TargetIdiom.Tablet) {
				fontSize = 15;
			}

			// Support
			ResizableImage supportBtnImage = new ResizableImage {
				CapWidth = 20,
				Source = ImageSource.FromFile ("btn_blue"),
				WidthRequest = App.ScreenSize.Width * 0.42f,
				Aspect = Aspect.Fill
			};
			// Each background image and its label share one cell. The label is added afterwards so
			// it sits on top and receives the tap. At 42% of the screen width per button, a
			// 320-wide screen gives 134.4 per column.
			buttonGrid.Children.Add (supportBtnImage, 0, 0);

			// Support Link
			var supportLink = new CustomFontLabel {
				FontName = "LegoBFF",
				XAlign = TextAlignment.Center,
				YAlign = TextAlignment.Center,
				FontSize = fontSize,
				TextColor = Color.White,
				Text = L10n.Localize("Support")
			};
			var supportLinkTap = new TapGestureRecognizer ();
			supportLinkTap.Tapped += async (s, e) => {
				App.PlaySoundEffect("btn_press");
				// DisplayAlert returns true only for the Yes button, so the browser opens only
				// after the user confirms.
				bool answer = await DisplayAlert(L10n.Localize("Youareabouttoleavetheapp"), null , L10n.Localize("Yes"), L10n.Localize("No"));
				if (answer == true) {
					Device.OpenUri (new Uri("http://lego.example/go/9"));
				}
			};
			supportLink.GestureRecognizers.Add (supportLinkTap);
			buttonGrid.Children.Add (supportLink, 0, 0);

			// Terms
			ResizableImage termsBtnImage = new ResizableImage {
				CapWidth = 20,
				Source = ImageSource.FromFile ("btn_blue"),
				WidthRequest = App.ScreenSize.Width * 0.42f,
				Aspect = Aspect.Fill
			};
			buttonGrid.Children.Add (termsBtnImage, 0, 1);

			// Terms Link
			var termsLink = new CustomFontLabel {
				FontName = "LegoBFF",
				XAlign = TextAlignment.Center,
				YAlign = TextAlignment.Center,
				FontSize = fontSize,
				TextColor = Color.White,
				Text = L10n.Localize("TermsofUse")
			};
			var termsLinkTap = new TapGestureRecognizer ();
			termsLinkTap.Tapped += (s, e) => {
				App.PlaySoundEffect("btn_press");
				// Terms opens inside the app, so no leave-the-app confirmation is shown. The push
				// is not awaited.
				Navigation.PushAsync(new WebPage{buttonLink = "http://www.lego.example/legal/notices-and-policies/terms-of-use/"});
			};
			termsLink.GestureRecognizers.Add (termsLinkTap);
			buttonGrid.Children.Add (termsLink, 0, 1);

			// Privacy
			ResizableImage privacyBtnImage = new ResizableImage {
				CapWidth = 20,
				Source = ImageSource.FromFile ("btn_blue"),
				WidthRequest = App.ScreenSize.Width * 0.42f,
				Aspect = Aspect.Fill
			};
			// Grid positions are (column, row): support (0,0), terms (0,1), privacy (1,0), cookie
			// (1,1). The left column therefore holds support and terms, and the right column holds
			// privacy and cookie.
			buttonGrid.Children.Add (privacyBtnImage, 1, 0);

			// Privacy Link
			var privacyLink = new CustomFontLabel {
				FontName = "LegoBFF",
				XAlign = TextAlignment.Center,
				YAlign = TextAlignment.Center,
				FontSize = fontSize,
				TextColor = Color.White,
				Text = L10n.Localize("PrivacyPolicy")
			};
			var privacyLinkTap = new TapGestureRecognizer ();
			privacyLinkTap.Tapped += async (s, e) => {
				App.PlaySoundEffect("btn_press");
				bool answer = await DisplayAlert(L10n.Localize("Youareabouttoleavetheapp"), null , L10n.Localize("Yes"), L10n.Localize("No"));
				if (answer == true) {
					Device.OpenUri (new Uri("http://lego.example/go/7/privacy"));
				}
			};
			privacyLink.GestureRecognizers.Add (privacyLinkTap);
			buttonGrid.Children.Add (privacyLink, 1, 0);

			// Cookie
			ResizableImage cookieBtnImage = new ResizableImage {
				CapWidth = 20,
				Source = ImageSource.FromFile ("btn_blue"),
				WidthRequest = App.ScreenSize.Width * 0.42f,
				Aspect = Aspect.Fill
			};
			buttonGrid.Children.Add (cookieBtnImage, 1, 1);

			// Cookie Link
			var cookieLink = new CustomFontLabel {
				FontName = "LegoBFF",
				XAlign = TextAlignment.Center,
				YAlign = TextAlignment.Center,
				FontSize = fontSize,
				TextColor = Color.White,
				Text = L10n.Localize("CookiePolicy")
			};
			var cookieLinkTap = new TapGestureRecognizer ();
			cookieLinkTap.Tapped += async (s, e) => {
				App.PlaySoundEffect("btn_press");
				bool answer = await DisplayAlert(L10n.Localize("Youareabouttoleavetheapp"), null , L10n.Localize("Yes"), L10n.Localize("No"));
				if (answer == true) {
					Device.OpenUri (new Uri("http://lego.example/go/7/cookie"));
				}
			};
			cookieLink.GestureRecognizers.Add (cookieLinkTap);
			buttonGrid.Children.Add (cookieLink, 1, 1);

			// Rate Us
			ResizableImage rateBtnImage = new ResizableImage {
				CapWidth = 20, 
				Source = ImageSource.FromFile ("btn_blue"),
				Aspect = Aspect.Fill
			};
			// One recognizer is shared by the background image and the label row, so tapping any
			// part of the rate button runs the same handler.
			var rateLinkTap = new TapGestureRecognizer ();
			rateLinkTap.Tapped += async (s, e) => {
				App.PlaySoundEffect("btn_press");
				bool answer = await DisplayAlert(L10n.Localize("Youareabouttoleavetheapp"), null , L10n.Localize("Yes"), L10n.Localize("No"));
				if (answer == true) {
					// iOS opens the App Store scheme, and every other platform opens the Play
					// Store web address.
					if (Device.OS == TargetPlatform.iOS) {
						Device.OpenUri (new Uri("itms-apps://itunes.apple.com/app/idYOUR_APP_ID"));
					}
					else {
						Device.OpenUri (new Uri("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID"));
					}
				}
			};
			rateBtnImage.GestureRecognizers.Add (rateLinkTap);
			buttonGrid.Children.Add (rateBtnImage, 0, 3);
			// Spanning both columns makes the rate button as wide as both link columns together.
			// Its image has no WidthRequest, so it stretches with the cell.
			Grid.SetColumnSpan (rateBtnImage, 2);

			// Rate Link
			StackLayout rateLinkContainer = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center
			};
			// Star icons sit on either side of the label in a horizontal stack centred in the
			// spanned cell.
			Image rateLinkLeftImage = new Image {
				Source = ImageSource.FromFile ("icon_stars_left")
			};
			rateLinkContainer.Children.Add (rateLinkLeftImage);

			var rateLink = new CustomFontLabel {
				FontName = "LegoBFF",
				YAlign = TextAlignment.Center,
				FontSize = 20,
				TextColor = Color.White,
				Text =  L10n.Localize("Rateus")
			};
			rateLinkContainer.Children.Add (rateLink);

			Image rateLinkRightImage = new Image {
				Source = ImageSource.FromFile ("icon_stars_right")
			};
			rateLinkContainer.Children.Add (rateLinkRightImage);

			rateLinkContainer.GestureRecognizers.Add (rateLinkTap);
			buttonGrid.Children.Add (rateLinkContainer, 0, 3);
			Grid.SetColumnSpan (rateLinkContainer, 2);

			// position the grid inside the parent container
			AbsoluteLayout.SetLayoutFlags (buttonGrid, AbsoluteLayoutFlags.PositionProportional);
			// The grid is centred horizontally, placed 45% of the way down, and sized by its
			// content.
			AbsoluteLayout.SetLayoutBounds (buttonGrid, new Rectangle(.50, .45, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			pageLayout.Children.Add (buttonGrid);

			#endregion
			Content = pageLayout;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// Runs every time the page appears, not only when it is first created.
			Analytics.LogEvent("ParentsVisited",false);
		}
	}
}
