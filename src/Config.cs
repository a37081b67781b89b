/*
 * Static catalogues and lookups for the app: the loop set for each instrument, the missions and
 * their reward ids, tutorial videos, voice effects and language codes, plus colour and image-name
 * lookups and paths for song, recording and cover files. Loop names follow a "Prefix_N" pattern:
 * the part before the underscore picks the gradient colours, and the part after it picks the label
 * image. The reward ids attached to missions are the same strings listed by GetMissionRewards,
 * which GetAlbumCoverPath relies on to tell bundled covers from user files. Every field is a
 * constant or read-only, and each catalogue method builds a fresh collection on every call, so
 * callers may change what they get back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using MusicMaker.Model;
using MusicMaker.Droid;
using Xamarin.Forms;

namespace MusicMaker
{
    /// <summary>
    /// Has only constants and static methods, so callers reach everything through the type name
    /// without creating an instance.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Multiplies LoopLengthInSeconds to give MaxRecordingLengthInSeconds, so changing it
        /// changes the recording limit too.
        /// </summary>
        public const int MaxTrackLoops = 8;
        /// <summary>
        /// Every Loop built in GetInstrumentLoops gets this length, and both recording limits below
        /// are derived from it.
        /// </summary>
        public const float LoopLengthInSeconds = 8.3f;
        /// <summary>
        /// Half of one loop: 8.3 / 2 = 4.15 seconds.
        /// </summary>
        public const float MinRecordingLengthInSeconds = LoopLengthInSeconds / 2.0f;
        /// <summary>
        /// Eight loops in a row: 8.3 * 8 = 66.4 seconds.
        /// </summary>
        public const float MaxRecordingLengthInSeconds = LoopLengthInSeconds * MaxTrackLoops;

        /// <summary>
        /// Declared static readonly rather than const because a Color struct cannot be a C#
        /// constant.
        /// </summary>
        public static readonly Color TrackLoopBorderColor = Color.FromHex("394b8e");

        /// <summary>
        /// Picks the loop list by an exact, case-sensitive match on the instrument name. Every
        /// returned Loop keeps a reference to the instrument passed in and is created anew on each
        /// call, so two calls never share Loop objects.
        /// </summary>
        public static Loop[] GetInstrumentLoops(Instrument aInstrument)
        {
            // The loop names in each branch must keep the "Prefix_N" form, because the colour and
            // label lookups below split them at the underscore.
            if (aInstrument.name == "Bass")
            {
                return new Loop[] {
                    new Loop(aInstrument, "ITT_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_2",       LoopLengthInSeconds),
                    new Loop(aInstrument, "BFF_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "CGCG_1",      LoopLengthInSeconds),
                    new Loop(aInstrument, "CGCG_2",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_1",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_2",      LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_1", LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_2", LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_3", LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_4", LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_2",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_4",  LoopLengthInSeconds)
                };
            }
            else if (aInstrument.name == "Chorus")
            {
                return new Loop[] {
                    new Loop(aInstrument, "ITT_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_2",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_3",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_4",       LoopLengthInSeconds),
                    new Loop(aInstrument, "BFF_2",       LoopLengthInSeconds),
                    new Loop(aInstrument, "BFF_3",       LoopLengthInSeconds),
                    new Loop(aInstrument, "CGCG_3",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_1",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_2",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_3",      LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_3", LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_2",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_3",  LoopLengthInSeconds)
                };
            }
            else if (aInstrument.name == "Drums")
            {
                return new Loop[] {
                    new Loop(aInstrument, "ITT_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_2",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_3",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_4",       LoopLengthInSeconds),
                    new Loop(aInstrument, "BFF_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "BFF_2",       LoopLengthInSeconds),
                    new Loop(aInstrument, "BFF_3",       LoopLengthInSeconds),
                    new Loop(aInstrument, "BFF_4",       LoopLengthInSeconds),
                    new Loop(aInstrument, "CGCG_2",      LoopLengthInSeconds),
                    new Loop(aInstrument, "CGCG_3",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_1",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_2",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_3",      LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_1", LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_2", LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_3", LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_1",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_2",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_3",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_4",  LoopLengthInSeconds)
                };
            }
            else if (aInstrument.name == "Guitar")
            {
                return new Loop[] {
                    new Loop(aInstrument, "ITT_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_2",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_3",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_4",       LoopLengthInSeconds),
                    new Loop(aInstrument, "BFF_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "CGCG_1",      LoopLengthInSeconds),
                    new Loop(aInstrument, "CGCG_2",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_1",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_2",      LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_1", LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_1",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_2",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_3",  LoopLengthInSeconds)
                };
            }
            else if (aInstrument.name == "Keyboard")
            {
                return new Loop[] {
                    new Loop(aInstrument, "ITT_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_2",       LoopLengthInSeconds),
                    new Loop(aInstrument, "ITT_3",       LoopLengthInSeconds),
                    new Loop(aInstrument, "BFF_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_1",      LoopLengthInSeconds),
                    new Loop(aInstrument, "FaFF_2",      LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_1", LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_2", LoopLengthInSeconds),
                    new Loop(aInstrument, "ForeverUs_5", LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_1",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_2",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_3",  LoopLengthInSeconds),
                    new Loop(aInstrument, "Together_4",  LoopLengthInSeconds)
                };
            }
            else if (aInstrument.name == "Strings")
            {
                return new Loop[] {
                    new Loop(aInstrument, "BFF_1",       LoopLengthInSeconds),
                    new Loop(aInstrument, "CGCG_2",      LoopLengthInSeconds),
                    new Loop(aInstrument, "CGCG_4",      LoopLengthInSeconds)
                };
            }
            
            // An instrument name with no matching branch, such as "Record" or a different
            // spelling, gives null rather than an empty array, so callers must check for it.
            return null;
        }

        /// <summary>
        /// Builds the mission list in display order. The fifth argument is the reward id, or null
        /// for a mission with no reward; the last two arguments are null in exactly the same
        /// entries.
        /// </summary>
        public static Mission[] GetMissions()
        {
            // The titles and descriptions go through L10n.Localize when the array is built, so a
            // language change only shows up in arrays made after it.
            return new [] {
				new Mission("livi",            "1_livi",       L10n.Localize("Livi"),            L10n.Localize("Makeasongwecansing"),          "in_this_together",   "In this Together",   "LEGO Friends"),
				new Mission("sleepover",       "2_sleepover",  L10n.Localize("Sleepover"),       L10n.Localize("Makeasillysleepoversongwithafriend"), null, null, null),
				new Mission("shower",          "3_shower",     L10n.Localize("Shower"),          L10n.Localize("Makeabubblyshowersuperhit"), null, null, null),
				new Mission("for_your_bff",    "4_your_bff",   L10n.Localize("ForyourBFF"),      L10n.Localize("MakeasweetfriendshipsongforyourBFF"), "bff",                "BFF",                "LEGO Friends"),
				new Mission("andrea",          "5_andrea",     L10n.Localize("Andrea"),          L10n.Localize("Helpmemakeatalentshowwinningsong"), null, null, null),
				new Mission("dancing",         "6_dancing",    L10n.Localize("Dancing"),         L10n.Localize("Maketheultimatedancehit"), null, null, null),
                new Mission("mia",             "7_mia",        L10n.Localize("Mia"),             L10n.Localize("Helpmecreateacozycampfiresingalong"), "country_girls",    "Country Girls",      "LEGO Friends"),
                new Mission("love_song",       "8_love",       L10n.Localize("LoveSong"),        L10n.Localize("Makeaspecialsongforsomeoneyoulove"), null, null, null),
                new Mission("picnic",          "9_picnic",     L10n.Localize("Picnic"),          L10n.Localize("Makeadayoutjamwithyourfriends"), null, null, null),
                new Mission("bffs",            "10_bffs",      L10n.Localize("BFFs"),            L10n.Localize("Makeathemesongforyouandyourfriends"), "friends_are_forever", "Friends are Forever", "LEGO Friends"),
                new Mission("emma",            "11_emma",      L10n.Localize("Emma"),            L10n.Localize("Pleasehelpmemakeatrendytrackformycatwalkshow"), null, null, null),
                new Mission("olivia",          "12_olivia",    L10n.Localize("Olivia"),          L10n.Localize("Helpmemakeacutelovesong"), null, null, null),
                new Mission("livi_and_andrea", "13_livi_and_andrea", L10n.Localize("LiviandAndrea"), L10n.Localize("Willyouhelpmemakemynexthitsingle"), "forever_us", "Forever Us", "LEGO Friends"),
                new Mission("stephanie",       "14_stephanie", L10n.Localize("Stephanie"),      L10n.Localize("Helpmemakeatimetableremindersong"), null, null, null),
				new Mission("wake_up",         "15_wake_up",   L10n.Localize("WakeUp"),          L10n.Localize("Makeyourownupbeatwakeupsong"), null, null, null),
                new Mission("bff_mix",         "16_bff_mix",   L10n.Localize("BFFMix"),          L10n.Localize("MakeafunfriendshipsongwithyourBFF"), "together", "Together", "LEGO Friends"),
            };
        }

        /// <summary>
        /// Lists, in mission order, the six non-null reward ids from GetMissions; the two lists
        /// must be kept in step by hand. GetAlbumCoverPath uses this list to decide whether a cover
        /// id is a bundled image.
        /// </summary>
        public static List<string> GetMissionRewards()
        {
            var rewards = new List<string>();
            rewards.Add("in_this_together");
            rewards.Add("bff");
            rewards.Add("country_girls");
            rewards.Add("friends_are_forever");
            rewards.Add("forever_us");
            rewards.Add("together");
            return rewards;
        }

        /// <summary>
        /// Chooses the first colour of a loop's gradient from the loop name's prefix. The recorded
        /// "User" loop is handled first because it has no underscore.
        /// </summary>
        public static Color GetGradientStartColor(string aLoopName)
        {
            if (aLoopName == "User")
            {
                return Color.FromHex("ff49b7");
            }

            // Cuts the name at its first underscore, so "ForeverUs_3" becomes "ForeverUs". A name
            // other than "User" with no underscore makes IndexOf return -1, and Remove(-1) throws
            // ArgumentOutOfRangeException.
            var loopNameMinusNumberPart = aLoopName.Remove(aLoopName.IndexOf('_'));
            
            if (loopNameMinusNumberPart == "ITT")
            {
                return Color.FromHex("27fec9");
            }
            else if (loopNameMinusNumberPart == "BFF")
            {
                return Color.FromHex("fdcc0a");
            }
            else if (loopNameMinusNumberPart == "CGCG")
            {
                return Color.FromHex("ff7c1c");
            }
            else if (loopNameMinusNumberPart == "FaFF")
            {
                return Color.FromHex("ff49b7");
            }
            else if (loopNameMinusNumberPart == "ForeverUs")
            {
                return Color.FromHex("9d21e0");
            }
            else if (loopNameMinusNumberPart == "Together")
            {
                return Color.FromHex("00d6fe");
            }

            // A prefix not listed above yields a transparent colour instead of throwing.
            return Color.Transparent;
        }

        /// <summary>
        /// Mirrors GetGradientStartColor, with the same prefixes and the same "User" special case,
        /// but returns the second colour of the gradient. The two methods must stay in step when a
        /// prefix is added.
        /// </summary>
        public static Color GetGradientEndColor(string aLoopName)
        {
            if (aLoopName == "User")
            {
                return Color.FromHex("ff3046");
            }

            // Has the same underscore precondition as the start-colour lookup.
            var loopNameMinusNumberPart = aLoopName.Remove(aLoopName.IndexOf('_'));
            
            if (loopNameMinusNumberPart == "ITT")
            {
                return Color.FromHex("13b645");
            }
            else if (loopNameMinusNumberPart == "BFF")
            {
                return Color.FromHex("ff9638");
            }
            else if (loopNameMinusNumberPart == "CGCG")
            {
                return Color.FromHex("ff4e62");
            }
            else if (loopNameMinusNumberPart == "FaFF")
            {
                return Color.FromHex("ff3046");
            }
            else if (loopNameMinusNumberPart == "ForeverUs")
            {
                return Color.FromHex("6431a8");
            }
            else if (loopNameMinusNumberPart == "Together")
            {
                return Color.FromHex("198e8d");
            }
            
            return Color.Transparent;
        }

        /// <summary>
        /// Builds the drawer label image name from the number after the underscore only.
        /// "ForeverUs_3" gives "loop_drawer_label_3", so loops from different prefixes that share a
        /// number also share a label.
        /// </summary>
        public static string GetDrawerLoopLabelFilename(string aLoopName)
        {
            if (aLoopName == "User")
            {
                return null;
            }

            // If there is no underscore, IndexOf gives -1 and the +1 makes the start 0, so the
            // whole name is used as the suffix.
            var loopNameMinusNamePart = aLoopName.Substring(aLoopName.IndexOf('_') + 1);
            return "loop_drawer_label_" + loopNameMinusNamePart;
        }

        /// <summary>
        /// Has the same suffix rule as the drawer variant but uses the "loop_label_" prefix.
        /// "Together_4" gives "loop_label_4", and "User" gives null.
        /// </summary>
        public static string GetLoopLabelFilename(string aLoopName)
        {
            if (aLoopName == "User")
            {
                return null;
            }

            var loopNameMinusNamePart = aLoopName.Substring(aLoopName.IndexOf('_') + 1);
            return "loop_label_" + loopNameMinusNamePart;
        }

        /// <summary>
        /// Lowercases the instrument name into an image name, so "Drums" becomes
        /// "loop_drawer_drums". "Record" has no such image and returns null.
        /// </summary>
        public static string GetDrawerLoopInstrumentFilename(string aInstrumentName)
        {
            if (aInstrumentName == "Record")
            {
                return null;
            }

            return "loop_drawer_" + aInstrumentName.ToLower();
        }

        /// <summary>
        /// Has the same rule as the drawer variant but without "drawer", so "Bass" becomes
        /// "loop_bass".
        /// </summary>
        public static string GetLoopInstrumentFilename(string aInstrumentName)
        {
            if (aInstrumentName == "Record")
            {
                return null;
            }

            return "loop_" + aInstrumentName.ToLower();
        }

        /// <summary>
        /// Only loops of the "Record" instrument get a voice-effect icon, named from the loop's
        /// voiceEffectId. For example, an id of "robot" gives "icon_voice_robot". All other loops
        /// return null.
        /// </summary>
        public static string GetLoopVoiceEffectFilename(Loop aLoop)
        {
            if (aLoop.instrument.name == "Record")
            {
                return string.Format("icon_voice_{0}", aLoop.voiceEffectId);
            }

            return null;
        }

        /// <summary>
        /// Device.OnPlatform runs its first action on iOS and its second on Android. The suffix is
        /// added only on iOS and only for the two exact heights tested; on other heights or
        /// platforms the base name comes back unchanged.
        /// </summary>
        public static string GetScreenHeightSpecificImageFilename(string aBaseFilename)
        {
            string filename = aBaseFilename;

            // The lambda changes the captured local filename, and since OnPlatform runs the chosen
            // action right away, the change is made before the return below.
            Device.OnPlatform(() => {
                if (App.ScreenSize.Height == 667) // 4.7"
                {
                    filename = aBaseFilename + "-667h";
                }
                else if (App.ScreenSize.Height == 568) // 4"
                {
                    filename = aBaseFilename + "-568h";
                }
            }, () => {
            });

            return filename;
        }

        /// <summary>
        /// On iOS, a screen width of exactly 375 gets the same "-667h" suffix that the height-based
        /// variant uses. Any other width, and every Android device, keeps the base name.
        /// </summary>
        public static string GetScreenWidthSpecificImageFilename(string aBaseFilename)
        {
            string filename = aBaseFilename;

            Device.OnPlatform(() => {
                if (App.ScreenSize.Width == 375) // 4.7"
                {
                    filename = aBaseFilename + "-667h";
                }
            }, () => {
            });

            return filename;
        }

        /// <summary>
        /// Applies only on Android, where the first (iOS) action is empty. A tablet idiom adds
        /// "_tablet", so "bkg_home" would become "bkg_home_tablet"; phones keep the base name.
        /// </summary>
        public static string GetTabletSpecificImageFilename(string aBaseFilename)
        {
            string filename = aBaseFilename;

            Device.OnPlatform(() => {}, () => {
                
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    filename = aBaseFilename + "_tablet";
                }
            });

            return filename;
        }

        /// <summary>
        /// Adds a dot and SongProcessor.FileExtension to the id. The name is also used with a song
        /// title in GetDownloadFriendlySongFilePath.
        /// </summary>
        public static string GetSongFileName(string aId)
        {
            return aId + "." + SongProcessor.FileExtension;
        }

        /// <summary>
        /// Reward songs get a "reward_" path in the Personal folder whether or not that file
        /// exists. User songs are returned only if their file is already on disk, and otherwise
        /// give null.
        /// </summary>
        public static string GetSongFilePath(Composition aComposition)
        {
            if (aComposition.IsMissionReward())
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), string.Format("reward_{0}.mp3", aComposition.identifier));
            }
            
            // The path is made from the composition's identifier, not its title, so renaming a
            // song does not move its file.
            var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), GetSongFileName(aComposition.identifier));
            if (File.Exists(filePath))
            {
                return filePath;
            }

            return null;
        }

        /// <summary>
        /// Gives a path for sharing or exporting a song. A reward gives a relative path under
        /// "Rewards". A user song is copied to a file named after its title, and that copy's path
        /// is returned, or null if the source file is missing.
        /// </summary>
        public static string GetDownloadFriendlySongFilePath(Composition aComposition)
        {
            if (aComposition.IsMissionReward())
            {
                // This path is relative and is not checked on disk, unlike the Personal-folder
                // paths used for user songs.
                return Path.Combine("Rewards", string.Format("{0}.mp3", aComposition.identifier));
            }
            
            var originalFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), GetSongFileName(aComposition.identifier));
            if (File.Exists(originalFilePath))
            {
                // Copy the file under the song name.
                var newFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), GetSongFileName(aComposition.songTitle));

                // Remove the existing file.
                if (File.Exists(newFilePath))
                {
                    // File.Copy without an overwrite flag throws IOException when the target
                    // exists, so an older copy under the same title is removed first.
                    File.Delete(newFilePath);
                }

                // Each call leaves a title-named copy in the Personal folder next to the
                // identifier-named original.
                File.Copy(originalFilePath, newFilePath);

                return newFilePath;
            }

            return null;
        }
        
        /// <summary>
        /// Deletes whatever path GetSongFilePath gives back. For a user song that is an existing
        /// file. For a reward it is the "reward_" path even if it is missing, which File.Delete
        /// accepts without throwing.
        /// </summary>
        public static void DeleteSongFile(Composition aComposition)
        {
            var songPath = Config.GetSongFilePath(aComposition);
            if (songPath != null)
            {
                File.Delete(songPath);
            }
        }

        /// <summary>
        /// Raw recordings are kept in the Personal folder as "&lt;id&gt;_recording.wav".
        /// </summary>
        public static string GetRecordingFilePath(String aId)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), aId + "_recording.wav");
        }

        /// <summary>
        /// Each effect gets its own file, so id "abc" with effect "robot" maps to
        /// "abc_recording_robot.pcm" next to the raw recording.
        /// </summary>
        public static string GetRecordingWithEffectFilePath(string aId, string aEffectId)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), aId + "_recording_" + aEffectId + ".pcm");
        }

        /// <summary>
        /// Builds a relative asset path with forward slashes, such as
        /// "Sounds/Instrument/Bass/ITT_1.wav", from the loop's instrument and loop names.
        /// </summary>
        public static string GetInstrumentPath(Loop loop)
        {
            return "Sounds/Instrument/" + loop.instrument.name + "/" + loop.name + ".wav";
        }

        /// <summary>
        /// Gives the same relative file as the reward branch of GetDownloadFriendlySongFilePath,
        /// but joined with "/" instead of Path.Combine.
        /// </summary>
        public static string GetRewardPath(Composition composition)
        {
            return "Rewards/" + composition.identifier + ".mp3";
        }

        /// <summary>
        /// Tells user cover files from bundled cover images. A null coverId throws at the Length
        /// check.
        /// </summary>
        public static string GetAlbumCoverPath(string coverId)
        {
            // Ids of up to two characters, such as "3", and any reward id, such as "bff", go to
            // the bundled branch. Every other id is taken as a file name in the Personal folder.
            if (coverId.Length > 2 &&
                !GetMissionRewards().Contains(coverId))
            {
                var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), coverId);
                if (File.Exists(filePath))
                {
                    return filePath;
                }

                // File cannot be found. Return a default image.
                return "bkg_album_1_lg";
            }
            else
            {
                // "3" becomes "bkg_album_3_lg", and "bff" becomes "bkg_album_bff_lg".
                return "bkg_album_" + coverId + "_lg";
            }
        }

        /// <summary>
        /// Both out values start at a default promo and are replaced at most once, by the first
        /// date window that matches.
        /// </summary>
        public static void GetScheduledPromoId(out string promoId, out string promoUrl)
        {
            promoId = "launch_promo_lego";
            promoUrl = "http://promo.example/go/198/";
            // Uses local time, and only the month and day are compared, so the same windows repeat
            // every year.
            DateTime currentDate = DateTime.Now;
            int day = currentDate.Day;
            int month = currentDate.Month;
            
            // The windows follow one another in order, each starting on the day the previous one
            // ends. A date outside all of them keeps the default id and link.
            if (month == 8 && day >= 5 && day < 15)
            {
                promoId = "launch_promo_issue1";
                promoUrl = "http://promo.example/go/192/";
            }
            else if ((month == 8 && day >= 15) ||
                    (month == 9 && day < 5))
            {
                promoId = "launch_promo_issue2";
                promoUrl = "http://promo.example/go/193/";
            }
            else if ((month == 9 && day >= 5) ||
                    (month == 10 && day < 10))
            {
                promoId = "launch_promo_issue3";
                promoUrl = "http://promo.example/go/194/";
            }
            else if ((month == 10 && day >= 10) ||
                    (month == 11 && day < 20))
            {
                promoId = "launch_promo_issue4";
                promoUrl = "http://promo.example/go/195/";
            }
            else if ((month == 11 && day >= 20) ||
                    (month == 12 && day <= 15))
            {
                promoId = "launch_promo_issue5";
                promoUrl = "http://promo.example/go/196/";
            }
        }

        /// <summary>
        /// Fetches the remote list and keeps entries whose category is exactly "music video". The
        /// karaoke and dance variants below differ only in the category string.
        /// </summary>
        public static async Task<List<RemoteVideo>> GetMusicVideosAsync()
        {
            return await Config.GetVideosAsync("music video");
        }

        public static async Task<List<RemoteVideo>> GetKaraokeVideosAsync()
        {
            return await Config.GetVideosAsync("karaoke video");
        }

        public static async Task<List<RemoteVideo>> GetDanceVideosAsync()
        {
            return await Config.GetVideosAsync("dance video");
        }

        /// <summary>
        /// Each call makes a fresh API.SearchAsync request and filters the items locally. No
        /// matching item gives an empty list, not null.
        /// </summary>
        private static async Task<List<RemoteVideo>> GetVideosAsync(string category)
        {
            var response = await API.SearchAsync();

            var remoteVideos = new List<RemoteVideo>();
            foreach(var i in response.Items)
            {
                // The category compare uses string ==, which is ordinal and case-sensitive, so
                // "Music Video" would not match.
                if (i.GetCategory() == category)
                {
                    remoteVideos.Add(new RemoteVideo(i.Id, i.Title, i.ImageLarge));
                }
            }
            return remoteVideos;
        }

        /// <summary>
        /// Resolves a playable URL for one video id. A null response from API.GetVideoAsync becomes
        /// a null URL instead of an exception.
        /// </summary>
        public static async Task<string> GetVideoUrlAsync(string videoId)
        {
            var response = await API.GetVideoAsync(videoId);
            return response == null ? null : response.Url;
        }

        /// <summary>
        /// Lists the four tutorials in viewing order. Each entry holds a background image name, a
        /// short title key and a video file name.
        /// </summary>
        public static Video[] GetTutorialVideos()
        {
            return new [] {
                new Video("bkg_video_1_create_your_song", "CreateYourSong", "Create_Your_Song.mp4"),
                new Video("bkg_video_2_record_your_vocals", "RecordYourVocals", "Record_Your_Vocals.mp4"),
                new Video("bkg_video_3_finish_your_song", "FinishYourSong", "Finish_Your_Song.mp4"),
                new Video("bkg_video_4_listen_to_your_song", "ListentoYourSong", "Listen_To_Your_Song.mp4"),
            };
        }

        /// <summary>
        /// The first entry, "no_effect", stands for an unprocessed voice. The other entries are
        /// effect ids of the kind used in recording-with-effect file names.
        /// </summary>
        public static string[] GetVoiceEffects()
        {
            return new string[] {
                "no_effect",
                "monster",
                "telephone",
                "megaphone",
                "autotune",
                "squirrel",
                "robot",
                "snail"
            };
        }

        /// <summary>
        /// Builds the language code list anew on each call, so a caller that changes it does not
        /// affect later calls.
        /// </summary>
        public static List<string> GetSupportedLanguages()
        {
            var languages = new List<string>();
            languages.Add("cs");
            languages.Add("da");
            languages.Add("de");
            languages.Add("en");
            languages.Add("es");
            languages.Add("fi");
            languages.Add("fr");
            languages.Add("hu");
            languages.Add("it");
            languages.Add("ja");
            languages.Add("ko");
            languages.Add("nl");
            // Both "no" and "nb" are listed, so either code can match the language in use.
            languages.Add("no");
            languages.Add("nb");
            languages.Add("pl");
            languages.Add("ru");
            languages.Add("sv");
            languages.Add("zh-HK");
            languages.Add("zh-Hans");
            languages.Add("zh-Hant");
            return languages;
        }
    }
}
