// Stand-in for the Android libraries' Resource classes (NGraphics, ExpansionDownloader, XLabs, Xamarin.Forms.Platform, Splat, Acr, AndroidHUD): ids the app's Resource.UpdateIdValues assigns.

namespace NGraphics.Android
{
	public partial class Resource
	{
		public partial class String
		{
			/// <summary>
			/// Declares resource id fields for several Android libraries so that the app's id
			/// update can assign them. Every id is zero until it is assigned.
			/// </summary>
			public static int library_name;
		}
	}
}

namespace ExpansionDownloader
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public static int notify_panel_notification_icon_bg;
		}
		public partial class Id
		{
			public static int appIcon;
			public static int description;
			public static int notificationLayout;
			public static int progress_bar;
			public static int progress_bar_frame;
			public static int progress_text;
			public static int time_remaining;
			public static int title;
		}
		public partial class Layout
		{
			public static int status_bar_ongoing_event_progress_bar;
		}
		public partial class String
		{
			public static int kilobytes_per_second;
			public static int notification_download_complete;
			public static int notification_download_failed;
			public static int state_completed;
			public static int state_connecting;
			public static int state_downloading;
			public static int state_failed;
			public static int state_failed_cancelled;
			public static int state_failed_fetching_url;
			public static int state_failed_sdcard_full;
			public static int state_failed_unlicensed;
			public static int state_fetching_url;
			public static int state_idle;
			public static int state_paused_by_request;
			public static int state_paused_network_setup_failure;
			public static int state_paused_network_unavailable;
			public static int state_paused_roaming;
			public static int state_paused_sdcard_unavailable;
			public static int state_paused_wifi_disabled;
			public static int state_paused_wifi_unavailable;
			public static int state_unknown;
			public static int time_remaining;
			public static int time_remaining_notification;
		}
		public partial class Style
		{
			public static int ButtonBackground;
			public static int NotificationText;
			public static int NotificationTextSecondary;
			public static int NotificationTextShadow;
			public static int NotificationTitle;
		}
	}
}

namespace XLabs.Platform
{
	public partial class Resource
	{
		public partial class String
		{
			public static int ApplicationName;
			public static int Hello;
		}
	}
}

namespace XLabs.Forms
{
	public partial class Resource
	{
		public partial class Color
		{
			public static int calendar_active_month_bg;
			public static int calendar_bg;
			public static int calendar_divider;
			public static int calendar_highlighted_day_bg;
			public static int calendar_inactive_month_bg;
			public static int calendar_selected_day_bg;
			public static int calendar_selected_range_bg;
			public static int calendar_text_active;
			public static int calendar_text_inactive;
			public static int calendar_text_selected;
			public static int calendar_text_selector;
			public static int calendar_text_unselectable;
		}
		public partial class Dimension
		{
			public static int calendar_day_headers_paddingbottom;
			public static int calendar_month_title_bottommargin;
			public static int calendar_month_topmargin;
			public static int calendar_text_medium;
			public static int calendar_text_small;
		}
		public partial class Drawable
		{
			public static int ad16;
			public static int calendar_bg_selector;
		}
		public partial class Id
		{
			public static int calendar_grid;
			public static int calendar_view;
			public static int left_arrow;
			public static int right_arrow;
			public static int title;
		}
		public partial class Layout
		{
			public static int calendar_pager_layout;
			public static int calendar_picker;
			public static int dialog;
			public static int month;
			public static int week;
		}
		public partial class String
		{
			public static int ApplicationName;
			public static int Hello;
			public static int day_name_format;
			public static int full_date_format;
			public static int invalid_date;
			public static int library_name;
			public static int month_name_format;
		}
		public partial class Style
		{
			public static int CalendarCell;
			public static int CalendarCell_CalendarDate;
			public static int CalendarCell_DayHeader;
			public static int CalendarTitle;
		}
	}
}

namespace Xamarin.Forms.Platform
{
	public partial class Resource
	{
		public partial class String
		{
			public static int ApplicationName;
			public static int Hello;
		}
	}
}

namespace Splat
{
	public partial class Resource
	{
		public partial class String
		{
			public static int library_name;
		}
	}
}

namespace Acr.Support.Android
{
	public partial class Resource
	{
		public partial class String
		{
			public static int ApplicationName;
			public static int Hello;
		}
	}
}

namespace AndroidHUD
{
	public partial class Resource
	{
		public partial class Attribute
		{
			public static int ahBarColor;
			public static int ahBarLength;
			public static int ahBarWidth;
			public static int ahCircleColor;
			public static int ahDelayMillis;
			public static int ahRadius;
			public static int ahRimColor;
			public static int ahRimWidth;
			public static int ahSpinSpeed;
			public static int ahText;
			public static int ahTextColor;
			public static int ahTextSize;
		}
		public partial class Drawable
		{
			public static int ic_errorstatus;
			public static int ic_successstatus;
			public static int roundedbg;
			public static int roundedbgdark;
		}
		public partial class Id
		{
			public static int loadingImage;
			public static int loadingProgressBar;
			public static int loadingProgressWheel;
			public static int textViewStatus;
		}
		public partial class Layout
		{
			public static int loading;
			public static int loadingimage;
			public static int loadingprogress;
		}
		public partial class String
		{
			public static int library_name;
		}
		public partial class Styleable
		{
			/// <summary>
			/// The array is null until it is assigned.
			/// </summary>
			public static int[] ProgressWheel;
			public static int ProgressWheel_ahBarColor;
			public static int ProgressWheel_ahBarLength;
			public static int ProgressWheel_ahBarWidth;
			public static int ProgressWheel_ahCircleColor;
			public static int ProgressWheel_ahDelayMillis;
			public static int ProgressWheel_ahRadius;
			public static int ProgressWheel_ahRimColor;
			public static int ProgressWheel_ahRimWidth;
			public static int ProgressWheel_ahSpinSpeed;
			public static int ProgressWheel_ahText;
			public static int ProgressWheel_ahTextColor;
			public static int ProgressWheel_ahTextSize;
		}
	}
}
