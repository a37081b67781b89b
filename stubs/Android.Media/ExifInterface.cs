// Stand-in for Android.Media.ExifInterface: a photo's Exif tags; this stand-in reads none, so every tag gives its default.
namespace Android.Media
{
	public class ExifInterface : Java.Lang.Object
	{
		public ExifInterface(string filename)
		{
		}

		public int GetAttributeInt(string tag, int defaultValue)
		{
			return defaultValue;
		}
	}
}
