// Stand-in for Android.Graphics.BitmapFactory (Xamarin.Android): decodes PNG/JPEG bytes into Bitmaps with SkiaSharp.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
	public class BitmapFactory
	{
		public class Options
		{
			public bool InJustDecodeBounds { get; set; }

			public int InSampleSize { get; set; }

			public int OutWidth { get; set; }

			public int OutHeight { get; set; }
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			return Decode(new ReadOnlySpan<byte>(data, offset, length), null);
		}

		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts)
		{
			using (Stream stream = res.OpenRawResource(id))
			{
				return Decode(ReadAll(stream), opts);
			}
		}

		public static Task<Bitmap> DecodeStreamAsync(Stream stream)
		{
			return Task.Run(() => Decode(ReadAll(stream), null));
		}

		public static Task<Bitmap> DecodeFileAsync(string pathName, Options opts)
		{
			return Task.Run(() =>
			{
				try
				{
					return Decode(File.ReadAllBytes(pathName), opts);
				}
				catch (Exception ex)
				{
					Console.WriteLine("BitmapFactory: Unable to decode stream: " + ex.Message);
					return null;
				}
			});
		}

		private static byte[] ReadAll(Stream stream)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				stream.CopyTo(ms);
				return ms.ToArray();
			}
		}

		private static Bitmap Decode(ReadOnlySpan<byte> data, Options opts)
		{
			if (opts != null)
			{
				opts.OutWidth = -1;
				opts.OutHeight = -1;
			}
			SKBitmap full;
			using (SKData skData = SKData.CreateCopy(data))
			using (SKCodec codec = skData == null ? null : SKCodec.Create(skData))
			{
				if (codec == null)
				{
					return null;
				}
				// Any sample size divides here, so 3 gives a third of the size; Android rounds
				// InSampleSize down to a power of two.
				int sampleSize = opts == null ? 1 : Math.Max(1, opts.InSampleSize);
				int width = Math.Max(1, codec.Info.Width / sampleSize);
				int height = Math.Max(1, codec.Info.Height / sampleSize);
				if (opts != null)
				{
					opts.OutWidth = width;
					opts.OutHeight = height;
					if (opts.InJustDecodeBounds)
					{
						return null;
					}
				}
				full = SKBitmap.Decode(codec, new SKImageInfo(codec.Info.Width, codec.Info.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
				if (full == null)
				{
					return null;
				}
				if (width == full.Width && height == full.Height)
				{
					return new Bitmap(full);
				}
				SKBitmap sampled = full.Resize(new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul), Bitmap.Sampling(true));
				full.Dispose();
				return sampled == null ? null : new Bitmap(sampled);
			}
		}
	}
}
