/*
 * Shrinks pages as they leave the centre. position is first shifted by paddingOffset in page
 * widths, then pages within one width scale to 1 − 0.15·|position|, for example 0.85 at ±1.
 */
using System;

using Android.Views;

using Android.Support.V4.View;

namespace MusicMaker.Abstractions.Droid
{
	public class CoversTransformer : Java.Lang.Object, ViewPager.IPageTransformer
	{
		public int paddingOffset;

		public CoversTransformer() : base()
		{
		}

		public void TransformPage (View page, float position) {
			position -= (float)paddingOffset / page.Width;

			if (position >= -1 && position <= 1) {
				page.ScaleX = page.ScaleY = 1f - 0.15f * Math.Abs (position);
			}
		}
	}
}
