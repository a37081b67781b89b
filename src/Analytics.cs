/*
 * Wraps the Flurry analytics agent in static helpers and holds the event and parameter key strings
 * the app reports. Plain events go straight to FlurryAgent.LogEvent. The keyed overloads first
 * wrap a single key and value in a dictionary. Timed events are started by logging with the timed
 * flag set and stopped by EndTimedEvent, so the caller must pass the identical event name to both
 * calls.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace MusicMaker
{
    public class Analytics
    {
        public const string LegoCTA = "LegoCTA";

        public const string ArtMakerCTA = "ArtMakerCTA";

        public const string PartyModeMusicVideosVisited = "PartyModeMusicVideosVisited";

        public const string PartyModeKaraokeVideosVisited = "PartyModeKaraokeVideosVisited";

        public const string PartyModeDanceVideosVisited = "PartyModeDanceVideosVisited";

        public const string PartyModeVideoWatched = "PartyModeVideoWatched";

        public const string PartyModeVideoTitle = "PartyModeVideoTitle";

        public const string PartyModeTime = "PartyModeTime";

        public const string PlaylistVisited = "PlaylistVisited";

        public const string PlaylistSongPlayed = "PlaylistSongPlayed";

        public const string MiniplayerSongPlayed = "MiniplayerSongPlayed";

        public const string ComposerVisited = "ComposerVisited";

        /// <summary>
        /// The constant name and the reported string differ: events arrive in Flurry as
        /// "SongsCreated", and the edit event below as "SongsEdited".
        /// </summary>
        public const string ComposerCreate = "SongsCreated";

        public const string ComposerEdit = "SongsEdited";

        public const string ComposerTime = "ComposerTime";

        public const string ComposerSongsPlayed = "ComposerSongsPlayed";

        // New Metrics
        public const string ComposerVoiceRecorded = "ComposerVoiceRecorded";

        public const string ComposerVoiceRecordedTime = "ComposerVoiceRecordedTime";

        public const string ComposerVoiceRecordedWhileSongMuted = "ComposerVoiceRecordedWhileSongMuted";

        public const string ComposerVoiceRecordedWhileSongNotMuted = "ComposerVoiceRecordedWhileSongNotMuted";

        public const string ComposerVoiceRecordingEffect = "ComposerVoiceRecordingEffect";

        public const string ComposerVoiceRecordingEffectName = "ComposerVoiceRecordingEffectName";

        public const string ComposerLoopPreviewed = "ComposerLoopPreviewed";

        // New Metrics
        public const string MissionsVisited = "MissionsVisited";

        public const string MissionsCompleted = "MissionsCompleted";

        public const string AlbumCoversVisited = "AlbumCoversVisited";

        public const string AlbumCoverSelected = "AlbumCoverSelected";

        public const string ParentsVisited = "ParentsVisited";

        public const string TutorialVideosVisited = "TutorialVideosVisited";

        public const string TutorialVideoWatched = "TutorialVideoWatched";

        public const string TutorialVideoTitle = "TutorialVideoTitle";

        public const string SongsPlayed = "SongsPlayed";

        public const string FriendsSongsPlayed = "FriendsSongsPlayed";

        public const string FriendSongTitle = "FriendSongTitle";

        public const string SongsDownloaded = "SongsDownloaded";

        /// <summary>
        /// Forwards the name unchanged. With aTimed true, Flurry starts a duration that runs until
        /// EndTimedEvent is called with the same name.
        /// </summary>
        public static void LogEvent(string aEventName, bool aTimed = false)
        {
            Flurry.Analytics.FlurryAgent.LogEvent(aEventName, aTimed);
        }

        /// <summary>
        /// Builds a one-entry dictionary, so each call attaches exactly one parameter. A null key
        /// makes the collection initializer throw ArgumentNullException before Flurry is reached.
        /// </summary>
        public static void LogEvent(string aEventName, string aEventInfoKey, string aEventInfoValue, bool aTimed = false)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { aEventInfoKey, aEventInfoValue }
            };
            Flurry.Analytics.FlurryAgent.LogEvent(aEventName, parameters, aTimed);
        }

        /// <summary>
        /// Same as LogEvent with aTimed true. It must be paired with EndTimedEvent using the same
        /// aEventName.
        /// </summary>
        public static void StartTimedEvent(string aEventName)
        {
            Analytics.LogEvent(aEventName, true);
        }

        /// <summary>
        /// Starts a timed event carrying one parameter. The parameter is given only here, not when
        /// the event is ended.
        /// </summary>
        public static void StartTimedEvent(string aEventName, string aEventInfoKey, string aEventInfoValue)
        {
            Analytics.LogEvent(aEventName, aEventInfoKey, aEventInfoValue, true);
        }

        /// <summary>
        /// Ends a timed event by name alone, so a name that differs from the one started leaves
        /// that duration open.
        /// </summary>
        public static void EndTimedEvent(string aEventName)
        {
            Flurry.Analytics.FlurryAgent.EndTimedEvent(aEventName);
        }
    }
}
