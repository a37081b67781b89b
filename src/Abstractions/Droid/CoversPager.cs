/*
 * ViewPager that, while disabled, reports every touch as handled without running the base paging
 * logic, so swipes neither page nor reach children.
 */
using Android.Content;
using Android.Views;

using Android.Support.V4.View;

namespace MusicMaker.Abstractions.Droid
{
	public class CoversPager : ViewPager
	{
		public CoversPager (Context context) : base (context)
		{
		}

		public override bool OnTouchEvent (MotionEvent e)
		{
			return (!this.Enabled || base.OnTouchEvent (e));
		}

		public override bool OnInterceptTouchEvent (MotionEvent e)
		{
			return (!this.Enabled || base.OnInterceptTouchEvent (e));
		}
	}
}
