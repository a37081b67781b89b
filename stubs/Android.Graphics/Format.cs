// Stand-in for Android.Graphics.Format (Xamarin.Android): pixel formats of a drawing surface.
namespace Android.Graphics
{
	public enum Format
	{
		Translucent = -3,
		Transparent = -2,
		Opaque = -1,
		Unknown = 0,
		Rgba8888 = 1,
		Rgbx8888 = 2,
		Rgb888 = 3,
		Rgb565 = 4
	}
}
