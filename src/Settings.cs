/*
 * Exposes the app's persistent preferences as static properties. Each property reads from and
 * writes straight through to the cross-platform settings store under a fixed string key. Nothing
 * is cached, so every get reads the store and every set is seen by the next read anywhere in the
 * app. The first-time flags read true until code sets them false, the reward id reads null and the
 * two counters read 0 until stored.
 */
using Refractored.Xam.Settings;
using Refractored.Xam.Settings.Abstractions;

namespace MusicMaker
{
    public class Settings
    {
        #region Setting Constants

        /// <summary>
        /// These strings are the identifiers the values are stored under. Renaming one makes any
        /// value already stored under the old key unreachable, and the getter then falls back to
        /// its default.
        /// </summary>
        const string FirstTimeLaunchKey = "FirstTimeLaunch";
        const string FirstTimeInstrumentDrawerKey = "FirstTimeInstrumentDrawer";
        const string FirstTimeVoiceDrawerKey = "FirstTimeVoiceDrawer";
        const string FirstTimeAlbumCoverKey = "FirstTimeAlbumCover";
        const string FirstTimePlaylistKey = "FirstTimePlaylist";

        const string UnlockRewardIdKey = "UnlockRewardId";

        const string LastMissionIndexKey = "LastMissionIndex";

        const string LastPlaylistSongCountKey = "LastPlaylistSongCount";

        #endregion

        #region Public properties

        public static bool FirstTimeLaunch
        {
            // A default of true means a fresh install, or a store without this key, reports a
            // first launch. Once set to false, the stored value is returned on later launches.
            get { return CrossSettings.Current.GetValueOrDefault(FirstTimeLaunchKey, true); }
            set { CrossSettings.Current.AddOrUpdateValue(FirstTimeLaunchKey, value); }
        }

        public static bool FirstTimeInstrumentDrawer
        {
            get { return CrossSettings.Current.GetValueOrDefault(FirstTimeInstrumentDrawerKey, true); }
            set { CrossSettings.Current.AddOrUpdateValue(FirstTimeInstrumentDrawerKey, value); }
        }

        public static bool FirstTimeVoiceDrawer
        {
            get { return CrossSettings.Current.GetValueOrDefault(FirstTimeVoiceDrawerKey, true); }
            set { CrossSettings.Current.AddOrUpdateValue(FirstTimeVoiceDrawerKey, value); }
        }

        public static bool FirstTimeAlbumCover
        {
            get { return CrossSettings.Current.GetValueOrDefault(FirstTimeAlbumCoverKey, true); }
            set { CrossSettings.Current.AddOrUpdateValue(FirstTimeAlbumCoverKey, value); }
        }

        public static bool FirstTimePlaylist
        {
            get { return CrossSettings.Current.GetValueOrDefault(FirstTimePlaylistKey, true); }
            set { CrossSettings.Current.AddOrUpdateValue(FirstTimePlaylistKey, value); }
        }

        public static string UnlockRewardId
        {
            // The explicit string type argument is needed because a bare null literal gives the
            // generic call no type to infer.
            get { return CrossSettings.Current.GetValueOrDefault<string>(UnlockRewardIdKey, null); }
            set { CrossSettings.Current.AddOrUpdateValue(UnlockRewardIdKey, value); }
        }

        public static int LastMissionIndex
        {
            // Returns 0 when nothing has been stored yet, so callers cannot tell "never set" from
            // a stored 0.
            get { return CrossSettings.Current.GetValueOrDefault(LastMissionIndexKey, 0); }
            set { CrossSettings.Current.AddOrUpdateValue(LastMissionIndexKey, value); }
        }

        public static int LastPlaylistSongCount
        {
            get { return CrossSettings.Current.GetValueOrDefault(LastPlaylistSongCountKey, 0); }
            set { CrossSettings.Current.AddOrUpdateValue(LastPlaylistSongCountKey, value); }
        }

        #endregion


    }
}
