/*
 * Builds a full-screen translucent overlay with a fixed dialog that shows a background, a
 * headphones icon, a localized message and a single Okay control. Everything is laid out once in
 * the constructor with proportional positions inside nested AbsoluteLayouts. The owner sets
 * OnClick to react when Okay is tapped.
 */
using Xamarin.Forms;
using MusicMaker.Abstractions;
using System;

namespace MusicMaker
{
    public class TutorialRecordView : AbsoluteLayout
    {
        /// <summary>
        /// The callback receives this view so the owner can remove or animate it. If it is left
        /// null, taps do nothing, and not even the button sound plays.
        /// </summary>
        public Action<TutorialRecordView> OnClick;
        public TutorialRecordView()
        {
            // Sized from App.ScreenSize rather than by its parent, so the backdrop covers the
            // whole screen wherever it is added.
            BackgroundColor = Color.FromRgba(23, 34, 102, 229);
            WidthRequest = App.ScreenSize.Width;
            HeightRequest = App.ScreenSize.Height;

            var dlg = new AbsoluteLayout();

            var bg = new Image
                {
                    Source = ImageSource.FromFile("bkg_alert_big")//Image name
                };
            // Bounds (0,0,1,1) with All flags stretch the background image across the dialog
            // layout, which takes its size from its auto-sized children.
            dlg.Children.Add(bg, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            var icon = new Image
                {
                    Source = ImageSource.FromFile("icon_headphones")//Image name
                };
            // X 0.5 centres the icon horizontally, and Y 0.05 keeps it near the top of the dialog.
            dlg.Children.Add(icon, new Rectangle(0.5, 0.05, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            var label = new CustomFontLabel();
            label.FontName = "LegoBFF";
            label.FontSize = 26;
            label.XAlign = TextAlignment.Center;
            label.YAlign = TextAlignment.Center;
            label.WidthRequest = 264;
            label.HeightRequest = 100;
            label.TextColor = Color.White;
            label.Text = L10n.Localize("Useyourheadphonesto");
            dlg.Children.Add(label, new Rectangle(0.5, 0.56, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);


            var button = new AbsoluteLayout();

            var btnImage = new ResizableImage() { CapWidth = 20, Source = ImageSource.FromFile("btn_pink") };
            btnImage.WidthRequest = 64;
            // Tablets get a pink button image twice the phone width: 128 instead of 64.
            if(Device.Idiom == TargetIdiom.Tablet) {
                btnImage.WidthRequest = 128;
            }
            btnImage.Aspect = Aspect.Fill;
            button.Children.Add(btnImage, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            var bLabel = new CustomFontLabel
                {
                    FontName = "LegoBFF",
                    FontSize = 22,
                    TextColor = Color.White,
                    Text = L10n.Localize("Okay")
                };
            // The recognizer is attached only to the label. Taps on the pink image outside the
            // text therefore do not fire OnClick.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (s, e) => {
                if (OnClick != null) {
                    App.PlaySoundEffect("btn_press");
                    OnClick(this);
                }
            };
            bLabel.GestureRecognizers.Add(tapGesture);
            button.Children.Add(bLabel, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            dlg.Children.Add(button, new Rectangle(0.5, 0.95, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            // X and Y of 0.5 with auto size centre the dialog within the full-screen overlay.
            Children.Add(dlg, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);
        }
    }
}
