/*
 * An Image that, when Filename is set, takes the full screen width and a height equal to width
 * times the image's aspect ratio (360 * 0.5 = 180).
 */
using Xamarin.Forms;

namespace MusicMaker.Abstractions
{
	public class FullWidthImage : Image
	{
		private string filename;

		public string Filename
		{
			get { return filename; }
			set
			{
				filename = value;
				WidthRequest = App.ScreenSize.Width;
				HeightRequest = App.ScreenSize.Width * ImageInfo.GetAspectRatio(filename);
			}
		}
	}
}
