/*
 * Holds the state of a paged cover scroller. CurrentItem and CanScroll are bindable, so later
 * changes reach the renderer. Adapter, Padding and the callbacks are plain fields; the renderer
 * reads them once when it creates the native pager.
 */
using System;
using System.Threading.Tasks;
using Android.Support.V4.View;
using Xamarin.Forms;

namespace MusicMaker.Abstractions.Droid
{
	public class PagedScrollView : View
	{
		public static readonly BindableProperty CurrentItemProperty =
			BindableProperty.Create(nameof(CurrentItem), typeof(int), typeof(PagedScrollView), 0);

		public static readonly BindableProperty CanScrollProperty =
			BindableProperty.Create(nameof(CanScroll), typeof(bool), typeof(PagedScrollView), true);

		public PagerAdapter Adapter;
		public Action<int> OnItemClick;
		public Action<int> OnPageSelected;
		public float Padding;
		/// <summary>
		/// Starts at -1.
		/// </summary>
		public int SelectedItem = -1;

		public int CurrentItem
		{
			get { return (int)GetValue(CurrentItemProperty); }
			set { SetValue(CurrentItemProperty, value); }
		}

		public bool CanScroll
		{
			get { return (bool)GetValue(CanScrollProperty); }
			set { SetValue(CanScrollProperty, value); }
		}

		public void SetHeightRequest(int aPadding, int aDimensionId)
		{
			var resources = Android.App.Application.Context.Resources;
			// GetDimension returns pixels, and dividing by density gives layout units. For
			// example, 96 px at density 2 is 48, plus the padding.
			HeightRequest = aPadding + resources.GetDimension(aDimensionId) / resources.DisplayMetrics.Density;
		}

		/// <summary>
		/// Only CurrentItem is set; the renderer animates the page change itself. The returned task
		/// is already complete.
		/// </summary>
		public Task ScrollToIndex(int aIndex, bool animated)
		{
			CurrentItem = aIndex;
			return Task.FromResult(true);
		}
	}
}
