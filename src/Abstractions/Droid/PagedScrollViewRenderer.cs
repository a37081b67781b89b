/*
 * Shows a PagedScrollView as a native CoversPager. On creation it copies the element's adapter,
 * padding, current page and CanScroll setting. After that, only changes to CurrentItem and
 * CanScroll are forwarded. Page selections made by swiping are written back to CurrentItem and
 * then passed to the element's OnPageSelected callback.
 */
using System.ComponentModel;
using Android.Support.V4.View;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MusicMaker.Abstractions.Droid;

[assembly: ExportRenderer(typeof(PagedScrollView), typeof(PagedScrollViewRenderer))]

namespace MusicMaker.Abstractions.Droid
{
	public class PagedScrollViewRenderer : ViewRenderer<PagedScrollView, CoversPager>, ViewPager.IOnPageChangeListener
	{
		protected override void OnElementChanged(ElementChangedEventArgs<PagedScrollView> e)
		{
			base.OnElementChanged(e);

			if (e.OldElement == null)
			{
				var pager = new CoversPager(Context);
				pager.Adapter = Element.Adapter;
				// Padding is a fraction of the screen width in layout units, converted to pixels.
				// For example, 0.1 * 360 * 2 = 72.
				pager.SetPageTransformer(false, new CoversTransformer { paddingOffset = (int)(Element.Padding * App.ScreenSize.Width * Resources.DisplayMetrics.Density) });
				// The starting page is set without animation.
				pager.SetCurrentItem(Element.CurrentItem, false);
				pager.AddOnPageChangeListener(this);
				pager.Enabled = Element.CanScroll;
				SetNativeControl(pager);
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == PagedScrollView.CurrentItemProperty.PropertyName)
			{
				Control.SetCurrentItem(Element.CurrentItem, true);
			}
			else if (e.PropertyName == PagedScrollView.CanScrollProperty.PropertyName)
			{
				Control.Enabled = Element.CanScroll;
			}
		}

		public void OnPageSelected(int position)
		{
			// Writing this back keeps CurrentItem in step with swipes. The resulting
			// SetCurrentItem targets the page that is already shown.
			Element.CurrentItem = position;
			if (Element.OnPageSelected != null)
			{
				Element.OnPageSelected(position);
			}
		}

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
		}

		public void OnPageScrollStateChanged(int state)
		{
		}
	}
}
