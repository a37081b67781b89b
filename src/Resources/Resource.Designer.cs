#pragma warning disable 1591

namespace MusicMaker {
	/// <summary>
	/// Gen assets
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
			global::NGraphics.Android.Resource.String.library_name = global::MusicMaker.Resource.String.library_name;
			global::ExpansionDownloader.Resource.Drawable.notify_panel_notification_icon_bg = global::MusicMaker.Resource.Drawable.notify_panel_notification_icon_bg;
			global::ExpansionDownloader.Resource.Id.appIcon = global::MusicMaker.Resource.Id.appIcon;
			global::ExpansionDownloader.Resource.Id.description = global::MusicMaker.Resource.Id.description;
			global::ExpansionDownloader.Resource.Id.notificationLayout = global::MusicMaker.Resource.Id.notificationLayout;
			global::ExpansionDownloader.Resource.Id.progress_bar = global::MusicMaker.Resource.Id.progress_bar;
			global::ExpansionDownloader.Resource.Id.progress_bar_frame = global::MusicMaker.Resource.Id.progress_bar_frame;
			global::ExpansionDownloader.Resource.Id.progress_text = global::MusicMaker.Resource.Id.progress_text;
			global::ExpansionDownloader.Resource.Id.time_remaining = global::MusicMaker.Resource.Id.time_remaining;
			global::ExpansionDownloader.Resource.Id.title = global::MusicMaker.Resource.Id.title;
			global::ExpansionDownloader.Resource.Layout.status_bar_ongoing_event_progress_bar = global::MusicMaker.Resource.Layout.status_bar_ongoing_event_progress_bar;
			global::ExpansionDownloader.Resource.String.kilobytes_per_second = global::MusicMaker.Resource.String.kilobytes_per_second;
			global::ExpansionDownloader.Resource.String.notification_download_complete = global::MusicMaker.Resource.String.notification_download_complete;
			global::ExpansionDownloader.Resource.String.notification_download_failed = global::MusicMaker.Resource.String.notification_download_failed;
			global::ExpansionDownloader.Resource.String.state_completed = global::MusicMaker.Resource.String.state_completed;
			global::ExpansionDownloader.Resource.String.state_connecting = global::MusicMaker.Resource.String.state_connecting;
			global::ExpansionDownloader.Resource.String.state_downloading = global::MusicMaker.Resource.String.state_downloading;
			global::ExpansionDownloader.Resource.String.state_failed = global::MusicMaker.Resource.String.state_failed;
			global::ExpansionDownloader.Resource.String.state_failed_cancelled = global::MusicMaker.Resource.String.state_failed_cancelled;
			global::ExpansionDownloader.Resource.String.state_failed_fetching_url = global::MusicMaker.Resource.String.state_failed_fetching_url;
			global::ExpansionDownloader.Resource.String.state_failed_sdcard_full = global::MusicMaker.Resource.String.state_failed_sdcard_full;
			global::ExpansionDownloader.Resource.String.state_failed_unlicensed = global::MusicMaker.Resource.String.state_failed_unlicensed;
			global::ExpansionDownloader.Resource.String.state_fetching_url = global::MusicMaker.Resource.String.state_fetching_url;
			global::ExpansionDownloader.Resource.String.state_idle = global::MusicMaker.Resource.String.state_idle;
			global::ExpansionDownloader.Resource.String.state_paused_by_request = global::MusicMaker.Resource.String.state_paused_by_request;
			global::ExpansionDownloader.Resource.String.state_paused_network_setup_failure = global::MusicMaker.Resource.String.state_paused_network_setup_failure;
			global::ExpansionDownloader.Resource.String.state_paused_network_unavailable = global::MusicMaker.Resource.String.state_paused_network_unavailable;
			global::ExpansionDownloader.Resource.String.state_paused_roaming = global::MusicMaker.Resource.String.state_paused_roaming;
			global::ExpansionDownloader.Resource.String.state_paused_sdcard_unavailable = global::MusicMaker.Resource.String.state_paused_sdcard_unavailable;
			global::ExpansionDownloader.Resource.String.state_paused_wifi_disabled = global::MusicMaker.Resource.String.state_paused_wifi_disabled;
			global::ExpansionDownloader.Resource.String.state_paused_wifi_unavailable = global::MusicMaker.Resource.String.state_paused_wifi_unavailable;
			global::ExpansionDownloader.Resource.String.state_unknown = global::MusicMaker.Resource.String.state_unknown;
			global::ExpansionDownloader.Resource.String.time_remaining = global::MusicMaker.Resource.String.time_remaining;
			global::ExpansionDownloader.Resource.String.time_remaining_notification = global::MusicMaker.Resource.String.time_remaining_notification;
			global::ExpansionDownloader.Resource.Style.ButtonBackground = global::MusicMaker.Resource.Style.ButtonBackground;
			global::ExpansionDownloader.Resource.Style.NotificationText = global::MusicMaker.Resource.Style.NotificationText;
			global::ExpansionDownloader.Resource.Style.NotificationTextSecondary = global::MusicMaker.Resource.Style.NotificationTextSecondary;
			global::ExpansionDownloader.Resource.Style.NotificationTextShadow = global::MusicMaker.Resource.Style.NotificationTextShadow;
			global::ExpansionDownloader.Resource.Style.NotificationTitle = global::MusicMaker.Resource.Style.NotificationTitle;
			global::XLabs.Platform.Resource.String.ApplicationName = global::MusicMaker.Resource.String.ApplicationName;
			global::XLabs.Platform.Resource.String.Hello = global::MusicMaker.Resource.String.Hello;
			global::XLabs.Forms.Resource.Color.calendar_active_month_bg = global::MusicMaker.Resource.Color.calendar_active_month_bg;
			global::XLabs.Forms.Resource.Color.calendar_bg = global::MusicMaker.Resource.Color.calendar_bg;
			global::XLabs.Forms.Resource.Color.calendar_divider = global::MusicMaker.Resource.Color.calendar_divider;
			global::XLabs.Forms.Resource.Color.calendar_highlighted_day_bg = global::MusicMaker.Resource.Color.calendar_highlighted_day_bg;
			global::XLabs.Forms.Resource.Color.calendar_inactive_month_bg = global::MusicMaker.Resource.Color.calendar_inactive_month_bg;
			global::XLabs.Forms.Resource.Color.calendar_selected_day_bg = global::MusicMaker.Resource.Color.calendar_selected_day_bg;
			global::XLabs.Forms.Resource.Color.calendar_selected_range_bg = global::MusicMaker.Resource.Color.calendar_selected_range_bg;
			global::XLabs.Forms.Resource.Color.calendar_text_active = global::MusicMaker.Resource.Color.calendar_text_active;
			global::XLabs.Forms.Resource.Color.calendar_text_inactive = global::MusicMaker.Resource.Color.calendar_text_inactive;
			global::XLabs.Forms.Resource.Color.calendar_text_selected = global::MusicMaker.Resource.Color.calendar_text_selected;
			global::XLabs.Forms.Resource.Color.calendar_text_selector = global::MusicMaker.Resource.Color.calendar_text_selector;
			global::XLabs.Forms.Resource.Color.calendar_text_unselectable = global::MusicMaker.Resource.Color.calendar_text_unselectable;
			global::XLabs.Forms.Resource.Dimension.calendar_day_headers_paddingbottom = global::MusicMaker.Resource.Dimension.calendar_day_headers_paddingbottom;
			global::XLabs.Forms.Resource.Dimension.calendar_month_title_bottommargin = global::MusicMaker.Resource.Dimension.calendar_month_title_bottommargin;
			global::XLabs.Forms.Resource.Dimension.calendar_month_topmargin = global::MusicMaker.Resource.Dimension.calendar_month_topmargin;
			global::XLabs.Forms.Resource.Dimension.calendar_text_medium = global::MusicMaker.Resource.Dimension.calendar_text_medium;
			global::XLabs.Forms.Resource.Dimension.calendar_text_small = global::MusicMaker.Resource.Dimension.calendar_text_small;
			global::XLabs.Forms.Resource.Drawable.ad16 = global::MusicMaker.Resource.Drawable.ad16;
			global::XLabs.Forms.Resource.Drawable.calendar_bg_selector = global::MusicMaker.Resource.Drawable.calendar_bg_selector;
			global::XLabs.Forms.Resource.Id.calendar_grid = global::MusicMaker.Resource.Id.calendar_grid;
			global::XLabs.Forms.Resource.Id.calendar_view = global::MusicMaker.Resource.Id.calendar_view;
			global::XLabs.Forms.Resource.Id.left_arrow = global::MusicMaker.Resource.Id.left_arrow;
			global::XLabs.Forms.Resource.Id.right_arrow = global::MusicMaker.Resource.Id.right_arrow;
			global::XLabs.Forms.Resource.Id.title = global::MusicMaker.Resource.Id.title;
			global::XLabs.Forms.Resource.Layout.calendar_pager_layout = global::MusicMaker.Resource.Layout.calendar_pager_layout;
			global::XLabs.Forms.Resource.Layout.calendar_picker = global::MusicMaker.Resource.Layout.calendar_picker;
			global::XLabs.Forms.Resource.Layout.dialog = global::MusicMaker.Resource.Layout.dialog;
			global::XLabs.Forms.Resource.Layout.month = global::MusicMaker.Resource.Layout.month;
			global::XLabs.Forms.Resource.Layout.week = global::MusicMaker.Resource.Layout.week;
			global::XLabs.Forms.Resource.String.ApplicationName = global::MusicMaker.Resource.String.ApplicationName;
			global::XLabs.Forms.Resource.String.Hello = global::MusicMaker.Resource.String.Hello;
			global::XLabs.Forms.Resource.String.day_name_format = global::MusicMaker.Resource.String.day_name_format;
			global::XLabs.Forms.Resource.String.full_date_format = global::MusicMaker.Resource.String.full_date_format;
			global::XLabs.Forms.Resource.String.invalid_date = global::MusicMaker.Resource.String.invalid_date;
			global::XLabs.Forms.Resource.String.library_name = global::MusicMaker.Resource.String.library_name;
			global::XLabs.Forms.Resource.String.month_name_format = global::MusicMaker.Resource.String.month_name_format;
			global::XLabs.Forms.Resource.Style.CalendarCell = global::MusicMaker.Resource.Style.CalendarCell;
			global::XLabs.Forms.Resource.Style.CalendarCell_CalendarDate = global::MusicMaker.Resource.Style.CalendarCell_CalendarDate;
			global::XLabs.Forms.Resource.Style.CalendarCell_DayHeader = global::MusicMaker.Resource.Style.CalendarCell_DayHeader;
			global::XLabs.Forms.Resource.Style.CalendarTitle = global::MusicMaker.Resource.Style.CalendarTitle;
			global::Xamarin.Forms.Platform.Resource.String.ApplicationName = global::MusicMaker.Resource.String.ApplicationName;
			global::Xamarin.Forms.Platform.Resource.String.Hello = global::MusicMaker.Resource.String.Hello;
			global::Splat.Resource.String.library_name = global::MusicMaker.Resource.String.library_name;
			global::Acr.Support.Android.Resource.String.ApplicationName = global::MusicMaker.Resource.String.ApplicationName;
			global::Acr.Support.Android.Resource.String.Hello = global::MusicMaker.Resource.String.Hello;
			global::AndroidHUD.Resource.Attribute.ahBarColor = global::MusicMaker.Resource.Attribute.ahBarColor;
			global::AndroidHUD.Resource.Attribute.ahBarLength = global::MusicMaker.Resource.Attribute.ahBarLength;
			global::AndroidHUD.Resource.Attribute.ahBarWidth = global::MusicMaker.Resource.Attribute.ahBarWidth;
			global::AndroidHUD.Resource.Attribute.ahCircleColor = global::MusicMaker.Resource.Attribute.ahCircleColor;
			global::AndroidHUD.Resource.Attribute.ahDelayMillis = global::MusicMaker.Resource.Attribute.ahDelayMillis;
			global::AndroidHUD.Resource.Attribute.ahRadius = global::MusicMaker.Resource.Attribute.ahRadius;
			global::AndroidHUD.Resource.Attribute.ahRimColor = global::MusicMaker.Resource.Attribute.ahRimColor;
			global::AndroidHUD.Resource.Attribute.ahRimWidth = global::MusicMaker.Resource.Attribute.ahRimWidth;
			global::AndroidHUD.Resource.Attribute.ahSpinSpeed = global::MusicMaker.Resource.Attribute.ahSpinSpeed;
			global::AndroidHUD.Resource.Attribute.ahText = global::MusicMaker.Resource.Attribute.ahText;
			global::AndroidHUD.Resource.Attribute.ahTextColor = global::MusicMaker.Resource.Attribute.ahTextColor;
			global::AndroidHUD.Resource.Attribute.ahTextSize = global::MusicMaker.Resource.Attribute.ahTextSize;
			global::AndroidHUD.Resource.Drawable.ic_errorstatus = global::MusicMaker.Resource.Drawable.ic_errorstatus;
			global::AndroidHUD.Resource.Drawable.ic_successstatus = global::MusicMaker.Resource.Drawable.ic_successstatus;
			global::AndroidHUD.Resource.Drawable.roundedbg = global::MusicMaker.Resource.Drawable.roundedbg;
			global::AndroidHUD.Resource.Drawable.roundedbgdark = global::MusicMaker.Resource.Drawable.roundedbgdark;
			global::AndroidHUD.Resource.Id.loadingImage = global::MusicMaker.Resource.Id.loadingImage;
			global::AndroidHUD.Resource.Id.loadingProgressBar = global::MusicMaker.Resource.Id.loadingProgressBar;
			global::AndroidHUD.Resource.Id.loadingProgressWheel = global::MusicMaker.Resource.Id.loadingProgressWheel;
			global::AndroidHUD.Resource.Id.textViewStatus = global::MusicMaker.Resource.Id.textViewStatus;
			global::AndroidHUD.Resource.Layout.loading = global::MusicMaker.Resource.Layout.loading;
			global::AndroidHUD.Resource.Layout.loadingimage = global::MusicMaker.Resource.Layout.loadingimage;
			global::AndroidHUD.Resource.Layout.loadingprogress = global::MusicMaker.Resource.Layout.loadingprogress;
			global::AndroidHUD.Resource.String.library_name = global::MusicMaker.Resource.String.library_name;
			global::AndroidHUD.Resource.Styleable.ProgressWheel = global::MusicMaker.Resource.Styleable.ProgressWheel;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarColor = global::MusicMaker.Resource.Styleable.ProgressWheel_ahBarColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarLength = global::MusicMaker.Resource.Styleable.ProgressWheel_ahBarLength;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarWidth = global::MusicMaker.Resource.Styleable.ProgressWheel_ahBarWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahCircleColor = global::MusicMaker.Resource.Styleable.ProgressWheel_ahCircleColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahDelayMillis = global::MusicMaker.Resource.Styleable.ProgressWheel_ahDelayMillis;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRadius = global::MusicMaker.Resource.Styleable.ProgressWheel_ahRadius;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimColor = global::MusicMaker.Resource.Styleable.ProgressWheel_ahRimColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimWidth = global::MusicMaker.Resource.Styleable.ProgressWheel_ahRimWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahSpinSpeed = global::MusicMaker.Resource.Styleable.ProgressWheel_ahSpinSpeed;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahText = global::MusicMaker.Resource.Styleable.ProgressWheel_ahText;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextColor = global::MusicMaker.Resource.Styleable.ProgressWheel_ahTextColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextSize = global::MusicMaker.Resource.Styleable.ProgressWheel_ahTextSize;
		}
		
		public class Attribute
		{
			
			// aapt resource value: 0x7f010003
			public const int ahBarColor = 2130771971;
			
			// aapt resource value: 0x7f01000b
			public const int ahBarLength = 2130771979;
			
			// aapt resource value: 0x7f01000a
			public const int ahBarWidth = 2130771978;
			
			// aapt resource value: 0x7f010008
			public const int ahCircleColor = 2130771976;
			
			// aapt resource value: 0x7f010007
			public const int ahDelayMillis = 2130771975;
			
			// aapt resource value: 0x7f010009
			public const int ahRadius = 2130771977;
			
			// aapt resource value: 0x7f010004
			public const int ahRimColor = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int ahRimWidth = 2130771973;
			
			// aapt resource value: 0x7f010006
			public const int ahSpinSpeed = 2130771974;
			
			// aapt resource value: 0x7f010000
			public const int ahText = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int ahTextColor = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int ahTextSize = 2130771970;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Color
		{
			// aapt resource value: 0x7f050000
			public const int calendar_active_month_bg = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int calendar_bg = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int calendar_divider = 2131034114;
			
			// aapt resource value: 0x7f050005
			public const int calendar_highlighted_day_bg = 2131034117;
			
			// aapt resource value: 0x7f050003
			public const int calendar_inactive_month_bg = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int calendar_selected_day_bg = 2131034116;
			
			// aapt resource value: 0x7f050006
			public const int calendar_selected_range_bg = 2131034118;
			
			// aapt resource value: 0x7f050008
			public const int calendar_text_active = 2131034120;
			
			// aapt resource value: 0x7f050007
			public const int calendar_text_inactive = 2131034119;
			
			// aapt resource value: 0x7f050009
			public const int calendar_text_selected = 2131034121;
			
			// aapt resource value: 0x7f05000d
			public const int calendar_text_selector = 2131034125;
			
			// aapt resource value: 0x7f05000a
			public const int calendar_text_unselectable = 2131034122;
			
			// aapt resource value: 0x7f05000b
			public const int cover_bg_border = 2131034123;
			
			// aapt resource value: 0x7f05000c
			public const int cover_bg_shadow = 2131034124;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public class Dimension
		{
			
			// aapt resource value: 0x7f060000
			public const int calendar_day_headers_paddingbottom = 2131099648;
			
			// aapt resource value: 0x7f060002
			public const int calendar_month_title_bottommargin = 2131099650;
			
			// aapt resource value: 0x7f060001
			public const int calendar_month_topmargin = 2131099649;
			
			// aapt resource value: 0x7f060003
			public const int calendar_text_medium = 2131099651;
			
			// aapt resource value: 0x7f060004
			public const int calendar_text_small = 2131099652;
			
			// aapt resource value: 0x7f060005
			public const int cover_bg_border = 2131099653;
			
			// aapt resource value: 0x7f060006
			public const int cover_bg_shadow = 2131099654;
			
			// aapt resource value: 0x7f060007
			public const int cover_size = 2131099655;
			
			// aapt resource value: 0x7f060008
			public const int mission_horizontal_padding = 2131099656;
			
			// aapt resource value: 0x7f06000b
			public const int mission_title_offset = 2131099659;
			
			// aapt resource value: 0x7f06000a
			public const int mission_title_size = 2131099658;
			
			// aapt resource value: 0x7f060009
			public const int mission_vertical_padding = 2131099657;
			
			// aapt resource value: 0x7f06000c
			public const int outline_line_width = 2131099660;
			
			// aapt resource value: 0x7f06000d
			public const int outline_shadow_width = 2131099661;
			
			// aapt resource value: 0x7f06000e
			public const int playlist_horizontal_padding = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public const int playlist_vertical_padding = 2131099663;
			
			// aapt resource value: 0x7f060010
			public const int savesong_horizontal_padding = 2131099664;
			
			// aapt resource value: 0x7f060011
			public const int savesong_vertical_padding = 2131099665;
			
			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int ad16 = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int bg_mission_complete = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int bg_mission_complete_left = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int bg_mission_complete_right = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int bkg_album_10_lg = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int bkg_album_11_lg = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int bkg_album_12_lg = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int bkg_album_13_lg = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int bkg_album_14_lg = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int bkg_album_15_lg = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int bkg_album_1_lg = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int bkg_album_2_lg = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int bkg_album_3_lg = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int bkg_album_4_lg = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int bkg_album_5_lg = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int bkg_album_6_lg = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int bkg_album_7_lg = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int bkg_album_8_lg = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int bkg_album_9_lg = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int bkg_album_bff_lg = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int bkg_album_bff_lg_tablet = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int bkg_album_bff_sm = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int bkg_album_country_girls_lg = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int bkg_album_country_girls_lg_tablet = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int bkg_album_country_girls_sm = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int bkg_album_forever_us_lg = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int bkg_album_forever_us_lg_tablet = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int bkg_album_forever_us_sm = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int bkg_album_friends_are_forever_lg = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int bkg_album_friends_are_forever_lg_tablet = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int bkg_album_friends_are_forever_sm = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int bkg_album_in_this_together_lg = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int bkg_album_in_this_together_lg_tablet = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int bkg_album_in_this_together_sm = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int bkg_album_photo_lg = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int bkg_album_together_lg = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int bkg_album_together_lg_tablet = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int bkg_album_together_sm = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int bkg_alert_big = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int bkg_alert_videos = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int bkg_alert_videos_tablet = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int bkg_am_callout2_cs = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int bkg_am_callout2_cs_tablet = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int bkg_am_callout2_da = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int bkg_am_callout2_da_tablet = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int bkg_am_callout2_de = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int bkg_am_callout2_de_tablet = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int bkg_am_callout2_en = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int bkg_am_callout2_en_tablet = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int bkg_am_callout2_es = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int bkg_am_callout2_es_tablet = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int bkg_am_callout2_fi = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int bkg_am_callout2_fi_tablet = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int bkg_am_callout2_fr = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int bkg_am_callout2_fr_tablet = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int bkg_am_callout2_hu = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int bkg_am_callout2_hu_tablet = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int bkg_am_callout2_it = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int bkg_am_callout2_it_tablet = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int bkg_am_callout2_ja = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int bkg_am_callout2_ja_tablet = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int bkg_am_callout2_ko = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int bkg_am_callout2_ko_tablet = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int bkg_am_callout2_nl = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int bkg_am_callout2_nl_tablet = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int bkg_am_callout2_no = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int bkg_am_callout2_no_tablet = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int bkg_am_callout2_pl = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int bkg_am_callout2_pl_tablet = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int bkg_am_callout2_ru = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int bkg_am_callout2_ru_tablet = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int bkg_am_callout2_sv = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int bkg_am_callout2_sv_tablet = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int bkg_am_callout2_zh_Hans = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int bkg_am_callout2_zh_Hans_tablet = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int bkg_am_callout2_zh_Hant = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int bkg_am_callout2_zh_Hant_tablet = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int bkg_am_callout2_zh_HK = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int bkg_am_callout2_zh_HK_tablet = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int bkg_am_callout_1 = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int bkg_am_callout_1_tablet = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int bkg_am_callout_cs = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int bkg_am_callout_cs_tablet = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int bkg_am_callout_da = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int bkg_am_callout_da_tablet = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int bkg_am_callout_de = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int bkg_am_callout_de_tablet = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int bkg_am_callout_en = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int bkg_am_callout_en_tablet = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int bkg_am_callout_es = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int bkg_am_callout_es_tablet = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int bkg_am_callout_fi = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int bkg_am_callout_fi_tablet = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int bkg_am_callout_fr = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int bkg_am_callout_fr_tablet = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int bkg_am_callout_hu = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int bkg_am_callout_hu_tablet = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int bkg_am_callout_it = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int bkg_am_callout_it_tablet = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int bkg_am_callout_ja = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int bkg_am_callout_ja_tablet = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int bkg_am_callout_ko = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int bkg_am_callout_ko_tablet = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int bkg_am_callout_nl = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int bkg_am_callout_nl_tablet = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int bkg_am_callout_no = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int bkg_am_callout_no_tablet = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int bkg_am_callout_pl = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int bkg_am_callout_pl_tablet = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int bkg_am_callout_ru = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int bkg_am_callout_ru_tablet = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int bkg_am_callout_sv = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int bkg_am_callout_sv_tablet = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int bkg_am_callout_zh_Hans = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int bkg_am_callout_zh_Hans_tablet = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int bkg_am_callout_zh_Hant = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int bkg_am_callout_zh_Hant_tablet = 2130837620;
			
			// aapt resource value: 0x7f020075
			public const int bkg_am_callout_zh_HK = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int bkg_am_callout_zh_HK_tablet = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int bkg_composer_nav = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int bkg_crowd = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int bkg_header = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int bkg_main = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int bkg_mission_modes = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int bkg_mission_modes_tablet = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int bkg_nav_mini_player = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int bkg_nav_no_tab = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int bkg_party_modes = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int bkg_party_modes_tablet = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int bkg_record_countdown_1 = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int bkg_record_countdown_2 = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int bkg_record_countdown_3 = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int bkg_unlocks = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int bkg_unlocks_tablet = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int bkg_video_1_create_your_song = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int bkg_video_1_create_your_song_tablet = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int bkg_video_2_record_your_vocals = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int bkg_video_2_record_your_vocals_tablet = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int bkg_video_3_finish_your_song = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int bkg_video_3_finish_your_song_tablet = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int bkg_video_4_listen_to_your_song = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int bkg_video_4_listen_to_your_song_tablet = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int btn_audio_normal = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int btn_audio_selected = 2130837647;
			
			// aapt resource value: 0x7f020090
			public const int btn_blue = 2130837648;
			
			// aapt resource value: 0x7f020091
			public const int btn_camera = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int btn_delete_loop = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int btn_done = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int btn_download = 2130837652;
			
			// aapt resource value: 0x7f020095
			public const int btn_drawer = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int btn_for_parents = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int btn_pink = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int btn_play = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int btn_purple = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public const int btn_purple_pill = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int btn_record = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int btn_record_flash = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public const int btn_song_detail_pause = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public const int btn_song_detail_play = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public const int btn_stop = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public const int btn_tutorials = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public const int btn_video = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public const int button_song_name = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public const int calendar_bg_selector = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public const int ic_errorstatus = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public const int ic_successstatus = 2130837669;
			
			// aapt resource value: 0x7f0200a6
			public const int icon = 2130837670;
			
			// aapt resource value: 0x7f0200a7
			public const int icon_activity_free_create = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public const int icon_activity_missions = 2130837672;
			
			// aapt resource value: 0x7f0200a9
			public const int icon_close = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public const int icon_composer_back = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public const int icon_composer_next = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int icon_delete_song = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public const int icon_headphones = 2130837677;
			
			// aapt resource value: 0x7f0200ae
			public const int icon_party_menu_dance = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public const int icon_party_menu_karaoke = 2130837679;
			
			// aapt resource value: 0x7f0200b0
			public const int icon_party_menu_music = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public const int icon_song_detail_download = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public const int icon_song_detail_next = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public const int icon_song_detail_previous = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public const int icon_stars_left = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public const int icon_stars_right = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public const int icon_voice_autotune = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public const int icon_voice_autotune_normal = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public const int icon_voice_autotune_selected = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public const int icon_voice_megaphone = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public const int icon_voice_megaphone_normal = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public const int icon_voice_megaphone_selected = 2130837691;
			
			// aapt resource value: 0x7f0200bc
			public const int icon_voice_monster = 2130837692;
			
			// aapt resource value: 0x7f0200bd
			public const int icon_voice_monster_normal = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public const int icon_voice_monster_selected = 2130837694;
			
			// aapt resource value: 0x7f0200bf
			public const int icon_voice_no_effect = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public const int icon_voice_no_effect_normal = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public const int icon_voice_no_effect_selected = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public const int icon_voice_robot = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public const int icon_voice_robot_normal = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public const int icon_voice_robot_selected = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public const int icon_voice_snail = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public const int icon_voice_snail_normal = 2130837702;
			
			// aapt resource value: 0x7f0200c7
			public const int icon_voice_snail_selected = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public const int icon_voice_squirrel = 2130837704;
			
			// aapt resource value: 0x7f0200c9
			public const int icon_voice_squirrel_normal = 2130837705;
			
			// aapt resource value: 0x7f0200ca
			public const int icon_voice_squirrel_selected = 2130837706;
			
			// aapt resource value: 0x7f0200cb
			public const int icon_voice_telephone = 2130837707;
			
			// aapt resource value: 0x7f0200cc
			public const int icon_voice_telephone_normal = 2130837708;
			
			// aapt resource value: 0x7f0200cd
			public const int icon_voice_telephone_selected = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public const int launch_bg = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public const int launch_bg_tablet = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public const int launch_btn = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public const int launch_btn_tablet = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public const int launch_logo = 2130837714;
			
			// aapt resource value: 0x7f0200d3
			public const int launch_logo_tablet = 2130837715;
			
			// aapt resource value: 0x7f0200d4
			public const int launch_promo_issue1 = 2130837716;
			
			// aapt resource value: 0x7f0200d5
			public const int launch_promo_issue1_tablet = 2130837717;
			
			// aapt resource value: 0x7f0200d6
			public const int launch_promo_issue2 = 2130837718;
			
			// aapt resource value: 0x7f0200d7
			public const int launch_promo_issue2_tablet = 2130837719;
			
			// aapt resource value: 0x7f0200d8
			public const int launch_promo_issue3 = 2130837720;
			
			// aapt resource value: 0x7f0200d9
			public const int launch_promo_issue3_tablet = 2130837721;
			
			// aapt resource value: 0x7f0200da
			public const int launch_promo_issue4 = 2130837722;
			
			// aapt resource value: 0x7f0200db
			public const int launch_promo_issue4_tablet = 2130837723;
			
			// aapt resource value: 0x7f0200dc
			public const int launch_promo_issue5 = 2130837724;
			
			// aapt resource value: 0x7f0200dd
			public const int launch_promo_issue5_tablet = 2130837725;
			
			// aapt resource value: 0x7f0200de
			public const int launch_promo_lego = 2130837726;
			
			// aapt resource value: 0x7f0200df
			public const int launch_promo_lego_tablet = 2130837727;
			
			// aapt resource value: 0x7f0200e0
			public const int loop_bass = 2130837728;
			
			// aapt resource value: 0x7f0200e1
			public const int loop_chorus = 2130837729;
			
			// aapt resource value: 0x7f0200e2
			public const int loop_drawer_bass = 2130837730;
			
			// aapt resource value: 0x7f0200e3
			public const int loop_drawer_chorus = 2130837731;
			
			// aapt resource value: 0x7f0200e4
			public const int loop_drawer_drums = 2130837732;
			
			// aapt resource value: 0x7f0200e5
			public const int loop_drawer_guitar = 2130837733;
			
			// aapt resource value: 0x7f0200e6
			public const int loop_drawer_keyboard = 2130837734;
			
			// aapt resource value: 0x7f0200e7
			public const int loop_drawer_label_1 = 2130837735;
			
			// aapt resource value: 0x7f0200e8
			public const int loop_drawer_label_2 = 2130837736;
			
			// aapt resource value: 0x7f0200e9
			public const int loop_drawer_label_3 = 2130837737;
			
			// aapt resource value: 0x7f0200ea
			public const int loop_drawer_label_4 = 2130837738;
			
			// aapt resource value: 0x7f0200eb
			public const int loop_drawer_label_5 = 2130837739;
			
			// aapt resource value: 0x7f0200ec
			public const int loop_drawer_label_6 = 2130837740;
			
			// aapt resource value: 0x7f0200ed
			public const int loop_drawer_record = 2130837741;
			
			// aapt resource value: 0x7f0200ee
			public const int loop_drawer_strings = 2130837742;
			
			// aapt resource value: 0x7f0200ef
			public const int loop_drums = 2130837743;
			
			// aapt resource value: 0x7f0200f0
			public const int loop_guitar = 2130837744;
			
			// aapt resource value: 0x7f0200f1
			public const int loop_keyboard = 2130837745;
			
			// aapt resource value: 0x7f0200f2
			public const int loop_label_1 = 2130837746;
			
			// aapt resource value: 0x7f0200f3
			public const int loop_label_2 = 2130837747;
			
			// aapt resource value: 0x7f0200f4
			public const int loop_label_3 = 2130837748;
			
			// aapt resource value: 0x7f0200f5
			public const int loop_label_4 = 2130837749;
			
			// aapt resource value: 0x7f0200f6
			public const int loop_label_5 = 2130837750;
			
			// aapt resource value: 0x7f0200f7
			public const int loop_label_6 = 2130837751;
			
			// aapt resource value: 0x7f0200f8
			public const int loop_record = 2130837752;
			
			// aapt resource value: 0x7f0200f9
			public const int loop_strings = 2130837753;
			
			// aapt resource value: 0x7f0200fa
			public const int mission_10_bffs = 2130837754;
			
			// aapt resource value: 0x7f0200fb
			public const int mission_11_emma = 2130837755;
			
			// aapt resource value: 0x7f0200fc
			public const int mission_12_olivia = 2130837756;
			
			// aapt resource value: 0x7f0200fd
			public const int mission_13_livi_and_andrea = 2130837757;
			
			// aapt resource value: 0x7f0200fe
			public const int mission_14_stephanie = 2130837758;
			
			// aapt resource value: 0x7f0200ff
			public const int mission_15_wake_up = 2130837759;
			
			// aapt resource value: 0x7f020100
			public const int mission_16_bff_mix = 2130837760;
			
			// aapt resource value: 0x7f020101
			public const int mission_1_livi = 2130837761;
			
			// aapt resource value: 0x7f020102
			public const int mission_2_sleepover = 2130837762;
			
			// aapt resource value: 0x7f020103
			public const int mission_3_shower = 2130837763;
			
			// aapt resource value: 0x7f020104
			public const int mission_4_your_bff = 2130837764;
			
			// aapt resource value: 0x7f020105
			public const int mission_5_andrea = 2130837765;
			
			// aapt resource value: 0x7f020106
			public const int mission_6_dancing = 2130837766;
			
			// aapt resource value: 0x7f020107
			public const int mission_7_mia = 2130837767;
			
			// aapt resource value: 0x7f020108
			public const int mission_8_love = 2130837768;
			
			// aapt resource value: 0x7f020109
			public const int mission_9_picnic = 2130837769;
			
			// aapt resource value: 0x7f02010a
			public const int nav_composer_active = 2130837770;
			
			// aapt resource value: 0x7f02010b
			public const int nav_composer_inactive = 2130837771;
			
			// aapt resource value: 0x7f02010c
			public const int nav_playlist_active = 2130837772;
			
			// aapt resource value: 0x7f02010d
			public const int nav_playlist_inactive = 2130837773;
			
			// aapt resource value: 0x7f02010e
			public const int nav_videos_active = 2130837774;
			
			// aapt resource value: 0x7f02010f
			public const int nav_videos_inactive = 2130837775;
			
			// aapt resource value: 0x7f020110
			public const int notify_panel_notification_icon_bg = 2130837776;
			
			// aapt resource value: 0x7f020111
			public const int panel_bass = 2130837777;
			
			// aapt resource value: 0x7f020112
			public const int panel_chorus = 2130837778;
			
			// aapt resource value: 0x7f020113
			public const int panel_drums = 2130837779;
			
			// aapt resource value: 0x7f020114
			public const int panel_guitar = 2130837780;
			
			// aapt resource value: 0x7f020115
			public const int panel_keyboard = 2130837781;
			
			// aapt resource value: 0x7f020116
			public const int panel_record = 2130837782;
			
			// aapt resource value: 0x7f020117
			public const int panel_strings = 2130837783;
			
			// aapt resource value: 0x7f020118
			public const int roundedbg = 2130837784;
			
			// aapt resource value: 0x7f020119
			public const int roundedbgdark = 2130837785;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			
			// aapt resource value: 0x7f080023
			public const int Player = 2131230755;
			
			// aapt resource value: 0x7f08001d
			public const int appIcon = 2131230749;
			
			// aapt resource value: 0x7f080011
			public const int approveCellular = 2131230737;
			
			// aapt resource value: 0x7f080018
			public const int button = 2131230744;
			
			// aapt resource value: 0x7f080014
			public const int buttonRow = 2131230740;
			
			// aapt resource value: 0x7f08001b
			public const int calendar_grid = 2131230747;
			
			// aapt resource value: 0x7f080001
			public const int calendar_view = 2131230721;
			
			// aapt resource value: 0x7f080010
			public const int cancelButton = 2131230736;
			
			// aapt resource value: 0x7f080019
			public const int completed_badge = 2131230745;
			
			// aapt resource value: 0x7f08001a
			public const int completed_text = 2131230746;
			
			// aapt resource value: 0x7f080022
			public const int description = 2131230754;
			
			// aapt resource value: 0x7f080009
			public const int downloaderDashboard = 2131230729;
			
			// aapt resource value: 0x7f080017
			public const int image = 2131230743;
			
			// aapt resource value: 0x7f080003
			public const int left_arrow = 2131230723;
			
			// aapt resource value: 0x7f080006
			public const int loadingImage = 2131230726;
			
			// aapt resource value: 0x7f080004
			public const int loadingProgressBar = 2131230724;
			
			// aapt resource value: 0x7f080007
			public const int loadingProgressWheel = 2131230727;
			
			// aapt resource value: 0x7f080005
			public const int textViewStatus = 2131230725;
			
			// aapt resource value: 0x7f08001c
			public const int notificationLayout = 2131230748;
			
			// aapt resource value: 0x7f08000f
			public const int pauseButton = 2131230735;
			
			// aapt resource value: 0x7f08000a
			public const int progressAsFraction = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int progressAsPercentage = 2131230731;
			
			// aapt resource value: 0x7f08000d
			public const int progressAverageSpeed = 2131230733;
			
			// aapt resource value: 0x7f08000c
			public const int progressBar = 2131230732;
			
			// aapt resource value: 0x7f08000e
			public const int progressTimeRemaining = 2131230734;
			
			// aapt resource value: 0x7f080021
			public const int progress_bar = 2131230753;
			
			// aapt resource value: 0x7f080020
			public const int progress_bar_frame = 2131230752;
			
			// aapt resource value: 0x7f08001e
			public const int progress_text = 2131230750;
			
			// aapt resource value: 0x7f080015
			public const int resumeOverCellular = 2131230741;
			
			// aapt resource value: 0x7f080002
			public const int right_arrow = 2131230722;
			
			// aapt resource value: 0x7f080008
			public const int statusText = 2131230728;
			
			// aapt resource value: 0x7f080012
			public const int textPausedParagraph1 = 2131230738;
			
			// aapt resource value: 0x7f080013
			public const int textPausedParagraph2 = 2131230739;
			
			// aapt resource value: 0x7f08001f
			public const int time_remaining = 2131230751;
			
			// aapt resource value: 0x7f080000
			public const int title = 2131230720;
			
			// aapt resource value: 0x7f080016
			public const int wifiSettingsButton = 2131230742;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int calendar_pager_layout = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int calendar_picker = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int dialog = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int loading = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int loadingimage = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int loadingprogress = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int Main = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int MissionItem = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int month = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int status_bar_ongoing_event_progress_bar = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int VideoActivity = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int week = 2130903051;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7f040002
			public const int ApplicationName = 2130968578;
			
			// aapt resource value: 0x7f040001
			public const int Hello = 2130968577;
			
			// aapt resource value: 0x7f04001e
			public const int app_name = 2130968606;
			
			// aapt resource value: 0x7f040003
			public const int day_name_format = 2130968579;
			
			// aapt resource value: 0x7f040006
			public const int full_date_format = 2130968582;
			
			// aapt resource value: 0x7f040004
			public const int invalid_date = 2130968580;
			
			// aapt resource value: 0x7f04001b
			public const int kilobytes_per_second = 2130968603;
			
			// aapt resource value: 0x7f040000
			public const int library_name = 2130968576;
			
			// aapt resource value: 0x7f040005
			public const int month_name_format = 2130968581;
			
			// aapt resource value: 0x7f040007
			public const int notification_download_complete = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int notification_download_failed = 2130968584;
			
			// aapt resource value: 0x7f04000e
			public const int state_completed = 2130968590;
			
			// aapt resource value: 0x7f04000c
			public const int state_connecting = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public const int state_downloading = 2130968589;
			
			// aapt resource value: 0x7f04001a
			public const int state_failed = 2130968602;
			
			// aapt resource value: 0x7f040019
			public const int state_failed_cancelled = 2130968601;
			
			// aapt resource value: 0x7f040017
			public const int state_failed_fetching_url = 2130968599;
			
			// aapt resource value: 0x7f040018
			public const int state_failed_sdcard_full = 2130968600;
			
			// aapt resource value: 0x7f040016
			public const int state_failed_unlicensed = 2130968598;
			
			// aapt resource value: 0x7f04000b
			public const int state_fetching_url = 2130968587;
			
			// aapt resource value: 0x7f04000a
			public const int state_idle = 2130968586;
			
			// aapt resource value: 0x7f040011
			public const int state_paused_by_request = 2130968593;
			
			// aapt resource value: 0x7f040010
			public const int state_paused_network_setup_failure = 2130968592;
			
			// aapt resource value: 0x7f04000f
			public const int state_paused_network_unavailable = 2130968591;
			
			// aapt resource value: 0x7f040014
			public const int state_paused_roaming = 2130968596;
			
			// aapt resource value: 0x7f040015
			public const int state_paused_sdcard_unavailable = 2130968597;
			
			// aapt resource value: 0x7f040013
			public const int state_paused_wifi_disabled = 2130968595;
			
			// aapt resource value: 0x7f040012
			public const int state_paused_wifi_unavailable = 2130968594;
			
			// aapt resource value: 0x7f040009
			public const int state_unknown = 2130968585;
			
			// aapt resource value: 0x7f040028
			public const int text_button_cancel = 2130968616;
			
			// aapt resource value: 0x7f040029
			public const int text_button_cancel_verify = 2130968617;
			
			// aapt resource value: 0x7f040026
			public const int text_button_pause = 2130968614;
			
			// aapt resource value: 0x7f040027
			public const int text_button_resume = 2130968615;
			
			// aapt resource value: 0x7f040021
			public const int text_button_resume_cellular = 2130968609;
			
			// aapt resource value: 0x7f040022
			public const int text_button_wifi_settings = 2130968610;
			
			// aapt resource value: 0x7f04001f
			public const int text_paused_cellular = 2130968607;
			
			// aapt resource value: 0x7f040020
			public const int text_paused_cellular_2 = 2130968608;
			
			// aapt resource value: 0x7f040024
			public const int text_validation_complete = 2130968612;
			
			// aapt resource value: 0x7f040025
			public const int text_validation_failed = 2130968613;
			
			// aapt resource value: 0x7f040023
			public const int text_verifying_download = 2130968611;
			
			// aapt resource value: 0x7f04001c
			public const int time_remaining = 2130968604;
			
			// aapt resource value: 0x7f04001d
			public const int time_remaining_notification = 2130968605;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public class Style
		{
			
			// aapt resource value: 0x7f070008
			public const int ButtonBackground = 2131165192;
			
			// aapt resource value: 0x7f070001
			public const int CalendarCell = 2131165185;
			
			// aapt resource value: 0x7f070003
			public const int CalendarCell_CalendarDate = 2131165187;
			
			// aapt resource value: 0x7f070002
			public const int CalendarCell_DayHeader = 2131165186;
			
			// aapt resource value: 0x7f070000
			public const int CalendarTitle = 2131165184;
			
			// aapt resource value: 0x7f070004
			public const int NotificationText = 2131165188;
			
			// aapt resource value: 0x7f070005
			public const int NotificationTextSecondary = 2131165189;
			
			// aapt resource value: 0x7f070006
			public const int NotificationTextShadow = 2131165190;
			
			// aapt resource value: 0x7f070007
			public const int NotificationTitle = 2131165191;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		public class Styleable
		{
			
			public static int[] ProgressWheel = new int[] {
					2130771968,
					2130771969,
					2130771970,
					2130771971,
					2130771972,
					2130771973,
					2130771974,
					2130771975,
					2130771976,
					2130771977,
					2130771978,
					2130771979};
			
			// aapt resource value: 3
			public const int ProgressWheel_ahBarColor = 3;
			
			// aapt resource value: 11
			public const int ProgressWheel_ahBarLength = 11;
			
			// aapt resource value: 10
			public const int ProgressWheel_ahBarWidth = 10;
			
			// aapt resource value: 8
			public const int ProgressWheel_ahCircleColor = 8;
			
			// aapt resource value: 7
			public const int ProgressWheel_ahDelayMillis = 7;
			
			// aapt resource value: 9
			public const int ProgressWheel_ahRadius = 9;
			
			// aapt resource value: 4
			public const int ProgressWheel_ahRimColor = 4;
			
			// aapt resource value: 5
			public const int ProgressWheel_ahRimWidth = 5;
			
			// aapt resource value: 6
			public const int ProgressWheel_ahSpinSpeed = 6;
			
			// aapt resource value: 0
			public const int ProgressWheel_ahText = 0;
			
			// aapt resource value: 1
			public const int ProgressWheel_ahTextColor = 1;
			
			// aapt resource value: 2
			public const int ProgressWheel_ahTextSize = 2;
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
