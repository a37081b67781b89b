/*
 * Supplies mission pages to a pager, one per element of the missions array. Each page is inflated
 * from the MissionItem layout. Its image is the drawable named "mission_" plus the cover id, and
 * its completed badge is visible only for completed missions. Taps on the image are forwarded to
 * the scroll view's OnItemClick with the index.
 */
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using MusicMaker.Model;

namespace MusicMaker.Abstractions.Droid
{
	public class MissionsAdapter : PagerAdapter
	{
		private PagedScrollView scrollView;
		private Mission[] missions;

		public MissionsAdapter(PagedScrollView aScrollView, Mission[] aMissions)
		{
			scrollView = aScrollView;
			missions = aMissions;
		}

		public override int Count
		{
			get { return missions.Length; }
		}

		public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
		{
			return view == objectValue;
		}

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var view = LayoutInflater.From(container.Context).Inflate(Resource.Layout.MissionItem, container, false);
			var image = view.FindViewById<ImageView>(Resource.Id.image);
			image.SetImageResource(container.Resources.GetIdentifier("mission_" + missions[position].CoverId, "drawable", container.Context.PackageName));
			image.Click += (s, e) => {
				if (scrollView.OnItemClick != null)
				{
					scrollView.OnItemClick(position);
				}
			};
			// Gone, rather than Invisible, also removes the badge from the layout.
			view.FindViewById<ImageView>(Resource.Id.completed_badge).Visibility = missions[position].Completed ? ViewStates.Visible : ViewStates.Gone;
			container.AddView(view);
			return view;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
		{
			container.RemoveView(objectValue as View);
		}
	}
}
