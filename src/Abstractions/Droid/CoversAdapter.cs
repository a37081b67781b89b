/*
 * Supplies album-cover pages to a pager. It keeps two parallel lists, cover ids and file paths,
 * which must stay aligned by index. Insert, RemoveAt and Set each change both lists and then
 * notify the pager. With no compositions, the adapter lists the stock covers "1" to "15". Each
 * page is an ImageView: it loads from the file when one exists at the path, and otherwise treats
 * the path as a drawable resource name. Taps are forwarded to the scroll view's OnItemClick with
 * the page index.
 */
using System.Collections.Generic;
using System.IO;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using MusicMaker.Model;

namespace MusicMaker.Abstractions.Droid
{
	public class CoversAdapter : PagerAdapter
	{
		/// <summary>
		/// This list is public. Editing it directly does not touch coverPaths or notify the pager.
		/// </summary>
		public List<string> coverIds = new List<string>();
		private List<string> coverPaths = new List<string>();
		private PagedScrollView scrollView;

		public CoversAdapter(PagedScrollView aScrollView, List<Composition> aCompositions)
		{
			scrollView = aScrollView;

			if (aCompositions == null)
			{
				// Stock covers are numbered 1 to 15 inclusive. Their ids are those numbers as
				// strings.
				for (int i = 1; i <= 15; i++)
				{
					coverIds.Add(i.ToString());
					coverPaths.Add(Config.GetAlbumCoverPath(i.ToString()));
				}
			}
			else
			{
				foreach (var composition in aCompositions)
				{
					coverIds.Add(composition.coverId);
					coverPaths.Add(Config.GetAlbumCoverPath(composition.coverId));
				}
			}
		}

		public void Insert(int aIndex, string aCoverId, string aCoverPath)
		{
			coverIds.Insert(aIndex, aCoverId);
			coverPaths.Insert(aIndex, aCoverPath);
			NotifyDataSetChanged();
		}

		public void RemoveAt(int aIndex)
		{
			coverIds.RemoveAt(aIndex);
			coverPaths.RemoveAt(aIndex);
			NotifyDataSetChanged();
		}

		public void Set(int aIndex, Composition aComposition)
		{
			coverIds[aIndex] = aComposition.coverId;
			coverPaths[aIndex] = Config.GetAlbumCoverPath(aComposition.coverId);
			NotifyDataSetChanged();
		}

		public override int Count
		{
			get { return coverIds.Count; }
		}

		public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
		{
			// The page object returned by InstantiateItem is the ImageView itself, so identity
			// comparison is enough.
			return view == objectValue;
		}

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var image = new ImageView(container.Context);
			var path = coverPaths[position];
			if (File.Exists(path))
			{
				image.SetImageURI(Android.Net.Uri.FromFile(new Java.IO.File(path)));
			}
			else
			{
				// No file exists at this path, so it is looked up as a drawable name in the app
				// package.
				image.SetImageResource(container.Resources.GetIdentifier(path, "drawable", container.Context.PackageName));
			}
			// The position is captured when the page is created. It is the value OnItemClick
			// receives.
			image.Click += (s, e) => {
				if (scrollView.OnItemClick != null)
				{
					scrollView.OnItemClick(position);
				}
			};
			container.AddView(image);
			return image;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
		{
			container.RemoveView(objectValue as View);
		}
	}
}
