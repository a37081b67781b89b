/*
 * Resizes encoded image bytes on Android and returns them re-encoded as JPEG. ResizeImage
 * multiplies the requested size by the scale factor and hands off to ResizeImageAndroid. That
 * method decodes the bytes, scales the bitmap, can composite the result over a darkened fill of
 * the original, and then compresses it at quality 100.
 */
using System.Linq;
using Xamarin.Forms;
using System.IO;

using Android.Graphics;
using Android.Content;

namespace XamFormsImageResize
{
	/// <summary>
	/// Image resizer.
	/// </summary>
	public static class ImageResizer
	{

		/// <summary>
		/// Resizes the image.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="imageData">Image data.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		/// <param name="scale">Scale.</param>
		/// <param name="aspectFit">If set to <c>true</c> aspect fit.</param>
		/// <param name="squareBgBlend">If set to <c>true</c> square background blend.</param>
		public static byte[] ResizeImage(byte[] imageData, float width, float height, float scale = 1.0f, bool aspectFit = false, bool squareBgBlend = false)
		{

			return ResizeImageAndroid(imageData, width * scale, height * scale, aspectFit, squareBgBlend);
			
		}

		public static byte[] ResizeImageAndroid(byte[] imageData, float width, float height, bool aspectFit, bool squareBgBlend)
		{
			// Load the bitmap
			Android.Graphics.Bitmap originalImage = Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
			// fit is the smaller ratio, so the scaled image fits inside the target: a 400x200
			// source into 100x100 gives fit 0.25 and, with aspectFit, a 100x50 bitmap; without
			// aspectFit it is stretched to exactly 100x100.
			float fit = System.Math.Min(width / originalImage.Width, height / originalImage.Height);
			Android.Graphics.Bitmap resizedImage = Android.Graphics.Bitmap.CreateScaledBitmap(originalImage, aspectFit ? (int)(originalImage.Width * fit) : (int)width, aspectFit ? (int)(originalImage.Height * fit) : (int)height, false);

			if (squareBgBlend)
			{
				// fill is the larger ratio (0.5 in that example), so the original is drawn at
				// 200x100 from (-50,0) to (150,100) and covers the whole canvas, darkened by the
				// multiply filter; the 100x50 resized image is then drawn centred at (0,25) on top
				// of it.
				float fill = System.Math.Max(width / originalImage.Width, height / originalImage.Height);
				var background = Android.Graphics.Bitmap.CreateBitmap((int)width, (int)height, Android.Graphics.Bitmap.Config.Argb8888);
				var canvas = new Canvas(background);
				var paint = new Paint();
				paint.SetColorFilter(new PorterDuffColorFilter(Android.Graphics.Color.ParseColor("#888888"), PorterDuff.Mode.Multiply));
				canvas.DrawBitmap(originalImage, new Rect(0, 0, originalImage.Width, originalImage.Height), new RectF((width - originalImage.Width * fill) / 2, (height - originalImage.Height * fill) / 2, (width + originalImage.Width * fill) / 2, (height + originalImage.Height * fill) / 2), paint);
				canvas.DrawBitmap(resizedImage, (width - resizedImage.Width) / 2, (height - resizedImage.Height) / 2, null);
				resizedImage = background;
			}

			using (var ms = new MemoryStream())
			{
				// JPEG carries no alpha channel, so transparent areas do not survive in the
				// returned bytes.
				resizedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, ms);
				return ms.ToArray();
			}
		}
	}
}
