/*
 * ScrollView that scrolls horizontally to an item index, using itemWidth plus 24 per item; index 2
 * with width 100 scrolls to x 248.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace MusicMaker.Abstractions
{
	public class PagedScrollDisabledView : ScrollView
	{
		public float itemWidth;
		public PagedScrollDisabledView ()
		{
		}

		public async Task ScrollToIndex(int aIndex, bool animated)
		{
			await ScrollToAsync (aIndex * (itemWidth + 24), 0, animated);
		}
	}
}
