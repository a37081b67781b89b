/*
 * Reads a drawable resource's pixel size by name without decoding its pixels and returns height
 * divided by width.
 */
using MusicMaker.Abstractions;
using Android.Graphics;
using Android.App;
using Acr.UserDialogs;

namespace MusicMaker.Abstractions
{
	public class ImageInfo
	{
		public ImageInfo()
		{
		}

		public static double GetAspectRatio(string aFilename)
		{
			// With InJustDecodeBounds only OutWidth and OutHeight are filled in.
			var options = new BitmapFactory.Options { InJustDecodeBounds = true };

			BitmapFactory.DecodeResource(Application.Context.Resources, Application.Context.Resources.GetIdentifier(aFilename, "drawable", Application.Context.ApplicationContext.PackageName), options);

			var height = options.OutHeight;
			var width = options.OutWidth;
			// E.g. 200 wide by 100 high gives 0.5.
			return height * 1.0f / width;
		}
	}
}
