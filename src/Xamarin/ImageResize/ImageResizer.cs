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

			return ResizeImageAndroid(imageData, width, height, aspectFit, squareBgBlend);
			
		}

		public static byte[] ResizeImageAndroid(byte[] imageData, float width, float height, bool aspectFit, bool squareBgBlend)
		{
			// Load the bitmap
			Android.Graphics.Bitmap originalImage = Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
			Android.Graphics.Bitmap resizedImage = Android.Graphics.Bitmap.CreateScaledBitmap(originalImage, (int)width, (int)height, false);

			using (var ms = new MemoryStream())
			{
				resizedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, ms);
				return ms.ToArray();
			}
		}
	}
}
