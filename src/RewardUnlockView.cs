/*
 * A full-screen tinted overlay that announces an unlocked song. It shows a localized "NewSong"
 * title above the reward's large album cover, centered on a background panel. The view is built
 * hidden. Show waits, springs the panel in from zero scale, holds it for three seconds, then fades
 * the whole overlay out, about 4.6 seconds in total.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MusicMaker.Abstractions;
using Xamarin.Forms;

namespace MusicMaker
{
    public class RewardUnlockView : AbsoluteLayout
    {
        AbsoluteLayout popupLayout;

        public RewardUnlockView(string aRewardId)
        {
            // An alpha of 229 out of 255 makes the tint about 90% opaque, so the page underneath
            // stays faintly visible.
            BackgroundColor = Color.FromRgba(23, 34, 102, 229);
            this.WidthRequest = App.ScreenSize.Width;
            this.HeightRequest = App.ScreenSize.Height;

            popupLayout = new AbsoluteLayout();

            var bkg = new Image()
            {
                Source = ImageSource.FromFile(Config.GetTabletSpecificImageFilename("bkg_unlocks"))
            };
            popupLayout.Children.Add(bkg, new Rectangle(0,0,1,1), AbsoluteLayoutFlags.All);

            var stackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 12
            };

            var newSongLabel = new CustomFontLabel()
            {
                FontName = "LegoBFF",
                FontSize = Device.Idiom == TargetIdiom.Phone ? 40 : 60,
                XAlign = TextAlignment.Center,
                YAlign = TextAlignment.Center,
                TextColor = Color.White,
                Text = L10n.Localize("NewSong")
            };
            stackLayout.Children.Add(newSongLabel);

            var rewardCover = new Image()
            {
                Source = ImageSource.FromFile(Config.GetTabletSpecificImageFilename( String.Format("bkg_album_{0}_lg", aRewardId) )),
            };

            stackLayout.Children.Add(rewardCover);

            popupLayout.Children.Add(
                stackLayout,
                new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
                AbsoluteLayoutFlags.PositionProportional);

            this.Children.Add(popupLayout,
                new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
                AbsoluteLayoutFlags.PositionProportional);

            // The overlay stays invisible until Show is called.
            this.IsVisible = false;
        }

        public async Task Show()
        {
            await Task.Delay(1000);
            // The scale is reset to 0 before the view becomes visible, so the panel never appears
            // at full size before the spring animation.
            popupLayout.Scale = 0;
            this.IsVisible = true;

            App.PlaySoundEffect("unlock");

            await popupLayout.ScaleTo(1, 350, Easing.SpringOut);

            await Task.Delay(3000);
            // The overlay ends at Opacity 0 but IsVisible stays true. Show resets Scale but not
            // Opacity.
            await this.FadeTo(0, 250, Easing.CubicInOut);
        }
    }
}
