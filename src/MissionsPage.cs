/*
 * Builds a missions screen with a horizontally paged carousel of mission covers above a
 * description label and an optional reward preview. The constructor loads missions from Config and
 * flags those whose Id appears in Mission.GetCompleted. It then hands that one array to the
 * adapter and to both carousel callbacks, so every position indexes the same data. Swiping calls
 * SetMission to refresh the text and reward image. Tapping saves the index to
 * Settings.LastMissionIndex and pushes a ComposerPage. OnAppearing scrolls back to that saved
 * index, so returning from the composer reopens the last started mission.
 */
using Acr.UserDialogs;
using Android.Content;
using MusicMaker.Abstractions;
using MusicMaker.Abstractions.Droid;
using MusicMaker.Model;
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MusicMaker
{
    public class MissionsPage : ContentPage
    {
        /// <summary>
        /// The constructor overwrites this value with the mission_vertical_padding Android
        /// dimension resource before any layout constraint reads it.
        /// </summary>
        private float verticalPadding = 10f;

        PagedScrollView albumScrollView;
        CustomFontLabel missionDescLabel;
        CustomFontLabel rewardLabel;
        Image rewardImage;

        Mission currentMission;

        public MissionsPage()
        {
            // The array needs at least one mission, because the description and reward views are
            // initialised from missions[0].
            var missions = Config.GetMissions();

            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundImage = Config.GetScreenHeightSpecificImageFilename("bkg_main");

            var relativeLayout = new RelativeLayout() { IsClippedToBounds = true };
            var navigationLayout = new AbsoluteLayout();
            navigationLayout.Padding = 8;

            var doneBtn = new Image()
            {
                Source = ImageSource.FromFile("icon_close")
            };

            var doneTap = new TapGestureRecognizer();
            // The IsEnabled check turns repeated taps during the pop animation into no-ops, so the
            // page is popped only once.
            doneTap.Tapped += (s, e) => {
                if (doneBtn.IsEnabled) {
                    doneBtn.IsEnabled = false;
                    App.PlaySoundEffect("btn_press");
                    Navigation.PopAsync();
                }
            };
            doneBtn.GestureRecognizers.Add(doneTap);

            navigationLayout.Children.Add(doneBtn, new Rectangle(.01, .1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);
            relativeLayout.Children.Add(navigationLayout, Constraint.Constant(0), Constraint.Constant(0));

            verticalPadding = Android.App.Application.Context.Resources.GetDimension(Resource.Dimension.mission_vertical_padding);

            var completedMissions = Mission.GetCompleted();
            // Only missions found in the completed id list are set to true. The others keep
            // whatever Completed value Config gave them.
            for(var i = 0; i < missions.Length; i++) {
                if (completedMissions.Contains(missions[i].Id)) {
                    missions[i].Completed = true;
                }
            }

            albumScrollView = new PagedScrollView();
            albumScrollView.Adapter = new MissionsAdapter(albumScrollView, missions);
            // The position comes from the carousel and indexes the same missions array the adapter
            // was built from.
            albumScrollView.OnItemClick = async (position) =>
            {
                App.PlaySoundEffect("btn_press");

                await StartMission(missions[position], position);
            };

            albumScrollView.OnPageSelected = position =>
            {
                SetMission(missions[position]);
            };

            albumScrollView.SetHeightRequest(45, Resource.Dimension.cover_size);

            albumScrollView.SizeChanged += (sender, e) =>
            {
                AbsoluteLayout.SetLayoutBounds(albumScrollView, new Rectangle(0, navigationLayout.Height + verticalPadding, App.ScreenSize.Width, albumScrollView.Height));
            };

            relativeLayout.Children.Add(albumScrollView,
                null,
                Constraint.RelativeToView(navigationLayout, (parent, view) =>
                {
                    // The carousel top sits at the navigation bar height plus two paddings. For
                    // example, a 60-unit bar with padding 10 puts it at y = 80.
                    return view.Height + (2 * verticalPadding);
                }));

            // Tablets give up half the screen width as margin and phones give up 32 units, split
            // evenly on both sides. A 1024-wide tablet gets a 512-wide label starting at x 256. A
            // 360-wide phone gets a 328-wide label starting at x 16.
            double defaultPadding = Device.Idiom == TargetIdiom.Tablet ? (App.ScreenSize.Width / 2) : 32;
            double missionSidePadding = defaultPadding / 2;
            missionDescLabel = new CustomFontLabel()
            {
                FontName = "SansaSoftStd-Normal",
                LineBreakMode = LineBreakMode.WordWrap,
                XAlign = TextAlignment.Center,
                FontSize = 24,
                TextColor = Color.White,
                Text = missions[0].Description,
                WidthRequest = App.ScreenSize.Width - defaultPadding
            };

            relativeLayout.Children.Add(missionDescLabel,
                Constraint.Constant(missionSidePadding),
                Constraint.RelativeToView(albumScrollView, (parent, view) =>
                {
                    return view.Y + view.Height + verticalPadding;
                }),
                Constraint.Constant(App.ScreenSize.Width - defaultPadding));

            rewardLabel = new CustomFontLabel()
            {
                FontName = "SansaSoftStd-Normal",
                XAlign = TextAlignment.Center,
                FontSize = 19,
                TextColor = Color.White,
                Text = L10n.Localize("Reward")
            };

            relativeLayout.Children.Add(
               rewardLabel,
               null,
               Constraint.RelativeToView(missionDescLabel, (parent, view) =>
               {
                   var buffer = 14;
                   // Phones 480 units tall or shorter get a 14-unit gap above the reward label.
                   // Tablets and taller screens get 24.
                   if(Device.Idiom == TargetIdiom.Tablet || App.ScreenSize.Height > 480) {
                       buffer = 24;
                   }
                   return view.Y + view.Height + buffer;
               }),
               Constraint.Constant(App.ScreenSize.Width), null);

            var rewardImageLayout = new AbsoluteLayout() {
                WidthRequest = App.ScreenSize.Width
            };

            rewardImage = new Image();
            rewardImage.Source = GetRewardCoverImageSource(missions[0].RewardId);
            // The reward label and image show only when the first mission has a RewardId.
            // SetMission applies the same rule on later page changes.
            rewardLabel.IsVisible = rewardImage.IsVisible = missions[0].RewardId != null;

            rewardImageLayout.Children.Add(
                rewardImage,
                new Rectangle(.5, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
                AbsoluteLayoutFlags.XProportional);

            relativeLayout.Children.Add(
                rewardImageLayout,
                null,
                Constraint.RelativeToView(rewardLabel, (parent, view) =>
                {
                    return view.Y + view.Height + 4;
                }));

            Content = relativeLayout;
        }

        /// <summary>
        /// Logs a visit each time the page appears, including after returning from the composer. It
        /// then animates to the last started mission.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Analytics.LogEvent(Analytics.MissionsVisited);

            await albumScrollView.ScrollToIndex(Settings.LastMissionIndex, true);
        }

        private ImageSource GetMissionCoverImageSource(string aCoverId)
        {
            var imageSource = ImageSource.FromFile("mission_" + aCoverId);
            return imageSource;
        }

        private ImageSource GetRewardCoverImageSource(string aCoverId)
        {
            // Reward previews use the small album asset. For example, RewardId "3" loads
            // "bkg_album_3_sm".
            var imageSource = ImageSource.FromFile("bkg_album_" + aCoverId + "_sm");
            return imageSource;
        }

        private void SetMission(Mission mission)
        {
            this.currentMission = mission;

            missionDescLabel.Text = currentMission.Description;

            // For missions without a reward, only the visibility changes. The previous image
            // source stays set until a rewarded mission is selected.
            if(currentMission.RewardId == null) {
                rewardLabel.IsVisible = false;
                rewardImage.IsVisible = false;
            } else {
                rewardLabel.IsVisible = true;
                rewardImage.IsVisible = true;
                rewardImage.Source = GetRewardCoverImageSource(currentMission.RewardId);
            }
        }

        private async Task StartMission(Mission mission, int aMissionIndex)
        {
            // The index is stored before navigating so that OnAppearing, run when the user comes
            // back, scrolls to this mission.
            Settings.LastMissionIndex = aMissionIndex;

            await Navigation.PushAsync(new ComposerPage(null, mission));
        }

    }
}
