/*
 * Turns a picked photo into a cover JPEG with a random file name in the personal folder. On
 * success it inserts the cover as the first pager page and moves firstStockCoverIndex up by one,
 * because every stock cover has shifted right. It then scrolls to the new cover.
 */
using System;
using System.IO;
using MusicMaker.Droid;

namespace MusicMaker
{
	public partial class ComposerSaveSongPage
	{
		async void OnPhotoSelected(Android.Net.Uri aUri)
		{
			var coverId = string.Format("cover_{0}.jpg", Guid.NewGuid().ToString("N"));
			var coverPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), coverId);

			if (await BitmapUtils.CreateCover(aUri, coverPath))
			{
				(albumScrollView.Adapter as Abstractions.Droid.CoversAdapter).Insert(0, coverId, coverPath);
				firstStockCoverIndex++;
				await albumScrollView.ScrollToIndex(0, true);
			}
		}
	}
}
