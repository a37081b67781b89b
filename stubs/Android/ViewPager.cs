// Stand-in for Android.Support.V4.View: a ViewPager that keeps its adapter, pages, current item, listeners and page transformer.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		internal ViewPager pager;

		public abstract int Count { get; }

		public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object objectValue);

		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			return null;
		}

		public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
		{
		}

		public virtual int GetItemPosition(Java.Lang.Object objectValue)
		{
			return -2;
		}

		public void NotifyDataSetChanged()
		{
			if (pager != null)
			{
				pager.Populate();
			}
		}
	}

	public class ViewPager : ViewGroup
	{
		public interface IPageTransformer
		{
			void TransformPage(Android.Views.View page, float position);
		}

		public interface IOnPageChangeListener
		{
			void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
			void OnPageScrollStateChanged(int state);
			void OnPageSelected(int position);
		}

		PagerAdapter adapter;
		IPageTransformer transformer;
		readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
		readonly List<Java.Lang.Object> items = new List<Java.Lang.Object>();

		public ViewPager(Context context) : base(context)
		{
		}

		public int CurrentItem { get; private set; }
		public int OffscreenPageLimit { get; set; }
		public int PageMargin { get; set; }

		public PagerAdapter Adapter
		{
			get { return adapter; }
			set
			{
				adapter = value;
				adapter.pager = this;
				Populate();
			}
		}

		internal void Populate()
		{
			for (int i = 0; i < items.Count; i++)
			{
				adapter.DestroyItem(this, i, items[i]);
			}
			items.Clear();
			RemoveAllViews();
			// Every page is instantiated, ignoring OffscreenPageLimit, and all are destroyed and
			// rebuilt on each change without asking GetItemPosition, unlike Android.
			for (int i = 0; i < adapter.Count; i++)
			{
				items.Add(adapter.InstantiateItem(this, i));
			}
			if (CurrentItem >= adapter.Count)
			{
				CurrentItem = System.Math.Max(0, adapter.Count - 1);
			}
			Transform();
		}

		void Transform()
		{
			if (transformer == null)
			{
				return;
			}
			for (int i = 0; i < ChildCount; i++)
			{
				transformer.TransformPage(GetChildAt(i), i - CurrentItem);
			}
		}

		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (adapter == null || item < 0 || item >= adapter.Count || item == CurrentItem)
			{
				return;
			}
			// smoothScroll is ignored, and listeners get only OnPageSelected, with no scroll
			// callbacks.
			CurrentItem = item;
			Transform();
			foreach (var listener in listeners.ToArray())
			{
				listener.OnPageSelected(item);
			}
		}

		public void AddOnPageChangeListener(IOnPageChangeListener listener)
		{
			listeners.Add(listener);
		}

		public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer aTransformer)
		{
			transformer = aTransformer;
			Transform();
		}

		/// <summary>
		/// Padding and clipping are ignored in this stub.
		/// </summary>
		public void SetClipToPadding(bool clipToPadding)
		{
		}

		public void SetPadding(int left, int top, int right, int bottom)
		{
		}
	}
}
