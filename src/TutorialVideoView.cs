/*
 * Shows an overlay that plays one tutorial video inside a dialog, with a title above the video and
 * an Okay button below it. The constructor builds the dialog with CreateDialog and centres it
 * using relative constraints. On each size change it re-measures the dialog and stores the result
 * in WidthRequest and HeightRequest, which both the background image and the centring constraints
 * read. Tapping Okay clears the video's filename and then invokes OnClick. If the app goes to
 * sleep, the view instead removes itself from its parent layout.
 */
using System;
using Xamarin.Forms;
using MusicMaker.Abstractions;

namespace MusicMaker
{
    public class TutorialVideoView : RelativeLayout
    {
        /// <summary>
        /// PADDING is the margin above the title and at each side of the video. SPACING is the gap
        /// between the title and the video.
        /// </summary>
        private static readonly int PADDING = 20;
        private static readonly int SPACING = 10;
        public Action<TutorialVideoView> OnClick;

        public TutorialVideoView(string aTitle, string aFilename)
        {
            BackgroundColor = Color.FromRgba(23, 34, 102, 229);
            WidthRequest = App.ScreenSize.Width;
            HeightRequest = App.ScreenSize.Height;

            var dlg = CreateDialog(aTitle, aFilename);
            // Centring uses the dialog's WidthRequest and HeightRequest, not its measured size.
            // The dialog is only placed correctly once the SizeChanged handler below has filled
            // them in.
            Children.Add(dlg,
                Constraint.RelativeToParent(parent => { return (parent.Width - dlg.WidthRequest) / 2; }),
                Constraint.RelativeToParent(parent => { return (parent.Height - dlg.HeightRequest) / 2; })
            );

            SizeChanged += (sender, e) =>
            {
                // Measures the dialog against the overlay's current size, then copies that request
                // into the fields the constraints read. ForceLayout makes the children use the new
                // values.
                var size = dlg.GetSizeRequest(Width, Height);
                dlg.WidthRequest = size.Request.Width;
                dlg.HeightRequest = size.Request.Height;
                dlg.ForceLayout();
            };

            // Close modal if opened from other parent page and App goes to sleep
            MessagingCenter.Subscribe<App>(this, "OnSleep", sender =>
            {
                // Removal happens only when the parent is a Layout<View>; otherwise nothing is
                // removed. OnClick is not called on this path.
                var parent = this.ParentView as Layout<View>;
                if (parent != null) parent.Children.Remove(this);
            });
        }

        private RelativeLayout CreateDialog(string aTitle, string aFilename)
        {
            var dlg = new RelativeLayout();

            // The background's width and height come from the dialog's requested size, so the
            // image tracks whatever the SizeChanged handler stored.
            dlg.Children.Add(
                new Image
                {
                    Source = ImageSource.FromFile("bkg_alert_videos"),//Image name
                    Aspect = Aspect.Fill
                },
                null, null,
                Constraint.RelativeToParent(parent => dlg.WidthRequest),
                Constraint.RelativeToParent(parent => dlg.HeightRequest)
            );


            var title = new CustomFontLabel
            {
                FontName = "LegoBFF",
                XAlign = TextAlignment.Center,
                FontSize = 20,
                TextColor = Color.White,
                Text = aTitle
            };
            // The title is centred by measuring its own request against the dialog's size and
            // halving the space left over.
            dlg.Children.Add(title,
                Constraint.RelativeToParent(parent =>
                    (parent.Width - title.GetSizeRequest(parent.Width, parent.Height).Request.Width) / 2),
                Constraint.Constant(PADDING));


            var video = new VideoView()
                {
                    BackgroundColor = Color.Black,
                    Filename = aFilename
                };
            // Width and height both use the dialog's width, so the video is square. For example, a
            // 300-wide dialog gives a 260 by 260 video at x 20, placed 10 below the title's bottom
            // edge.
            dlg.Children.Add(video,
                Constraint.Constant(PADDING),
                Constraint.RelativeToView(title, (parent, view) => view.Y + view.Height + SPACING),
                Constraint.RelativeToParent(parent => parent.Width - PADDING * 2),
                Constraint.RelativeToParent(parent => parent.Width - PADDING * 2) 
                );


            var button = new AbsoluteLayout();

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, e) =>
            {
                // Filename is cleared before OnClick is checked, so this runs even when no
                // callback is set.
                video.Filename = null;
                if (OnClick != null) {
                    App.PlaySoundEffect("btn_press");
                    OnClick(this);
                }
            };
            button.GestureRecognizers.Add(tapGesture);

            // The button is centred like the title and sits PADDING / 2 below the video. Integer
            // division gives 10.
            dlg.Children.Add(button,
                Constraint.RelativeToParent(parent =>
                    (parent.Width - button.GetSizeRequest(parent.Width, parent.Height).Request.Width) / 2),
                Constraint.RelativeToView(video, (parent, view) => view.Y + view.Height + PADDING / 2)
            );

            var btnImage = new ResizableImage() { CapWidth = 32, Source = ImageSource.FromFile("btn_pink"), Aspect = Aspect.Fill };
            button.Children.Add(btnImage, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            var bLabel = new CustomFontLabel
            {
                FontName = "LegoBFF",
                XAlign = TextAlignment.Center,
                YAlign = TextAlignment.Center,
                FontSize = 24,
                TextColor = Color.White,
                Text = L10n.Localize("Okay")
            };
            // Keeps the button 16 wider than the label on each side whenever the label's measured
            // width changes.
            bLabel.SizeChanged += (sender, e) =>
            {
                button.WidthRequest = bLabel.Width + 32;
            };
            button.Children.Add(bLabel, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);


            return dlg;
        }
    }
}
