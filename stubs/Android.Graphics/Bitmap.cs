// Stand-in for Android.Graphics.Bitmap (Xamarin.Android): a real pixel image held in a SkiaSharp SKBitmap.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
	public class Bitmap
	{
		/// <summary>
		/// Only three configs exist here; Android's Bitmap.Config also has Argb4444 and others.
		/// </summary>
		public enum Config
		{
			Alpha8,
			Rgb565,
			Argb8888
		}

		public enum CompressFormat
		{
			Jpeg,
			Png,
			Webp
		}

		internal Bitmap(SKBitmap skBitmap)
		{
			SKBitmap = skBitmap;
		}

		internal SKBitmap SKBitmap { get; private set; }

		public int Width
		{
			get { return SKBitmap.Width; }
		}

		public int Height
		{
			get { return SKBitmap.Height; }
		}

		public Config GetConfig()
		{
			switch (SKBitmap.ColorType)
			{
				case SKColorType.Alpha8: return Config.Alpha8;
				case SKColorType.Rgb565: return Config.Rgb565;
				default: return Config.Argb8888;
			}
		}

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			if (quality < 0 || quality > 100)
			{
				throw new ArgumentException("quality must be 0..100");
			}
			SKEncodedImageFormat encoded = format == CompressFormat.Png ? SKEncodedImageFormat.Png : format == CompressFormat.Webp ? SKEncodedImageFormat.Webp : SKEncodedImageFormat.Jpeg;
			return SKBitmap.Encode(stream, encoded, quality);
		}

		public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream)
		{
			return Task.Run(() => Compress(format, quality, stream));
		}

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
			{
				throw new ArgumentException("width and height must be > 0");
			}
			SKBitmap skBitmap = new SKBitmap(Info(width, height, config));
			skBitmap.Erase(SKColors.Transparent);
			return new Bitmap(skBitmap);
		}

		/// <summary>
		/// Always draws into a new bitmap, while Android may return the source object itself when
		/// the rectangle covers all of the source and the matrix is identity.
		/// </summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
			{
				throw new ArgumentException("rectangle must lie within the source bitmap and be non-empty");
			}
			SKMatrix matrix = m == null ? SKMatrix.Identity : m.Value;
			SKRect dstRect = new SKRect(0, 0, width, height);
			SKRect deviceRect = matrix.MapRect(dstRect);
			int newWidth = (int)Math.Round(deviceRect.Width, MidpointRounding.AwayFromZero);
			int newHeight = (int)Math.Round(deviceRect.Height, MidpointRounding.AwayFromZero);
			Bitmap result = CreateBitmap(newWidth, newHeight, source.GetConfig());
			using (SKCanvas canvas = new SKCanvas(result.SKBitmap))
			using (SKImage image = SKImage.FromBitmap(source.SKBitmap))
			using (SKPaint paint = new SKPaint { IsAntialias = matrix.SkewX != 0 || matrix.SkewY != 0 })
			{
				canvas.Translate(-deviceRect.Left, -deviceRect.Top);
				canvas.Concat(matrix);
				canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), dstRect, Sampling(filter), paint);
			}
			return result;
		}

		public static Bitmap CreateScaledBitmap(Bitmap source, int dstWidth, int dstHeight, bool filter)
		{
			Matrix m = new Matrix();
			m.SetScale(dstWidth / (float)source.Width, dstHeight / (float)source.Height);
			return CreateBitmap(source, 0, 0, source.Width, source.Height, m, filter);
		}

		internal static SKSamplingOptions Sampling(bool filter)
		{
			return filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None) : new SKSamplingOptions(SKFilterMode.Nearest, SKMipmapMode.None);
		}

		private static SKImageInfo Info(int width, int height, Config config)
		{
			switch (config)
			{
				case Config.Alpha8: return new SKImageInfo(width, height, SKColorType.Alpha8, SKAlphaType.Premul);
				case Config.Rgb565: return new SKImageInfo(width, height, SKColorType.Rgb565, SKAlphaType.Opaque);
				default: return new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
			}
		}
	}
}
