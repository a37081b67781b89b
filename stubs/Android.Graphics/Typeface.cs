// Stand-in for Android.Graphics.Typeface (Xamarin.Android): a font loaded from the app's assets, kept by name and bytes.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public class Typeface
	{
		private Typeface(string path, byte[] data, SKTypeface skTypeface)
		{
			Path = path;
			Data = data;
			SKTypeface = skTypeface;
		}

		internal string Path { get; private set; }

		internal byte[] Data { get; private set; }

		internal SKTypeface SKTypeface { get; private set; }

		public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
		{
			byte[] data;
			using (Stream stream = mgr.Open(path))
			using (MemoryStream ms = new MemoryStream())
			{
				stream.CopyTo(ms);
				data = ms.ToArray();
			}
			SKTypeface skTypeface = null;
			if (data.Length > 0)
			{
				using (SKData skData = SKData.CreateCopy(data))
				{
					skTypeface = SKTypeface.FromData(skData);
				}
			}
			return new Typeface(path, data, skTypeface);
		}
	}
}
