/*
 * Decodes images at a bounded size, writes JPEG files and builds album-cover images. Both decode
 * helpers first read only the image bounds, pick a power-of-two sample size with
 * CalculateInSampleSize, and then decode the pixels. Copy writes a downsampled copy of a file.
 * CreateCover draws the picked image with rounded corners over a tiled, color-multiplied
 * enlargement of itself, sized to the default cover resource.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using Android.App;
using Android.Graphics;
using Android.Net;

namespace MusicMaker.Droid
{
	public class BitmapUtils
	{
		public static async Task Copy (string src, string dst, int size)
		{
			// A null bitmap from a failed decode means no file is written.
			Bitmap bitmap = await DecodeBitmapAsync (src, size);
			if (bitmap != null)
			{
				using (var ms = new FileStream(dst, FileMode.Create)) {
					await bitmap.CompressAsync (Bitmap.CompressFormat.Jpeg, 75, ms);
				}
			}
		}

		public static async Task<bool> CreateCover (Android.Net.Uri src, string dst)
		{
			Bitmap bitmap = await DecodeUriAsync (src);
			if (bitmap != null)
			{
				// The cover resource is decoded with a sample size aimed at 600, which sets the
				// output size. x and y center the picked image on it.
				Bitmap defaultCover = DecodeResource (Application.Context.Resources, Resource.Drawable.bkg_album_photo_lg, 600);
				float x = defaultCover.Width / 2f - bitmap.Width / 2f;
				float y = defaultCover.Height / 2f - bitmap.Height / 2f;
				// copy has the picked image's size and holds the centered crop of the cover.
				// Because of that, newScale works out to 1 and dst2 spans all of copy with zero
				// offset.
				Bitmap copy = Bitmap.CreateBitmap (bitmap.Width, bitmap.Height, bitmap.GetConfig ());
				Canvas canvas = new Canvas (copy);
				canvas.DrawBitmap (defaultCover, -x, -y, null);
				float newMinScale = (float)bitmap.Width / copy.Width;
				float newMaxScale = (float)bitmap.Height / copy.Height;
				float newScale = Math.Min (newMinScale, newMaxScale);
				Rect src2 = new Rect (0, 0, copy.Width, copy.Height);
				RectF dst2 = new RectF (0, 0, Math.Min (bitmap.Width, copy.Width), Math.Min (bitmap.Height, copy.Height));
				float dx = (bitmap.Width - dst2.Width ()) / 2;
				float dy = (bitmap.Height - dst2.Height ()) / 2;
				dst2.Offset (dx, dy);
				canvas.DrawBitmap (copy, src2, dst2, null);
				int width = defaultCover.Width;
				int height = defaultCover.Height;
				Bitmap bgBitmap = Bitmap.CreateBitmap (width, height, bitmap.GetConfig ());
				Canvas bgCanvas = new Canvas (bgBitmap);
				// The larger ratio makes the enlarged image cover the whole output. For example, a
				// 600x600 cover and a 300x200 image give max(2, 3) = 3.
				float bgScale = Math.Max(width / (float) bitmap.Width,height / (float) bitmap.Height);
				Matrix bgMatrix = new Matrix ();
				bgMatrix.SetScale (bgScale, bgScale);
				bgMatrix.PostTranslate ((width - bitmap.Width) / 2, (height - bitmap.Height) / 2);
				Bitmap bgImgBitmap = Bitmap.CreateBitmap (bitmap, 0, 0, bitmap.Width, bitmap.Height, bgMatrix, true);
				Paint bgPaint = new Paint ();
				bgPaint.SetColorFilter (new PorterDuffColorFilter (Color.ParseColor ("#888888"), PorterDuff.Mode.Multiply));
				bgPaint.SetXfermode (new PorterDuffXfermode (PorterDuff.Mode.Multiply));
				// Repeat tiling fills the whole rect, and the color filter with Multiply mode
				// tints the fill by the fixed color.
				BitmapShader shader = new BitmapShader (bgImgBitmap, Shader.TileMode.Repeat, Shader.TileMode.Repeat);
				bgPaint.SetShader (shader);
				bgCanvas.DrawRect (0, 0, width, height, bgPaint);
				// The corner radius is 5% of the output height, for example 30 px at a height of
				// 600.
				float roundness = height * 0.05f;
				Paint paint = new Paint ();
				BitmapShader shader2 = new BitmapShader (bitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp);
				Matrix matrix = new Matrix ();
				matrix.SetScale (newScale, newScale);
				// copy and bitmap share a size, so dx and dy are 0 and dstF is the image's own
				// bounds at the top-left. The image is drawn there unscaled with rounded corners
				// and multiplied onto the background.
				dx = (Math.Max(copy.Width,bitmap.Width) - bitmap.Width) / 2;
				dy = (Math.Max(copy.Height,bitmap.Height) - bitmap.Height) / 2;
				RectF dstF = new RectF (0, 0, Math.Min (copy.Width, bitmap.Width), Math.Min (copy.Height, bitmap.Height));
				dstF.Offset (dx, dy);
				matrix.PostTranslate (dstF.Left, dstF.Top);
				shader2.SetLocalMatrix (matrix);
				paint.SetXfermode (new PorterDuffXfermode (PorterDuff.Mode.Multiply));
				paint.SetShader (shader2);
				bgCanvas.DrawRoundRect (dstF, roundness, roundness, paint);
				bitmap = bgBitmap;
				using (var ms = new FileStream (dst, FileMode.Create)) {
					// The result is whether compression succeeded. False is also returned when the
					// image could not be decoded.
					return await bitmap.CompressAsync (Bitmap.CompressFormat.Jpeg, 90, ms);
				}
			}
			return false;
		}

		public static async Task<Bitmap> DecodeUriAsync (Android.Net.Uri uri)
		{
			// The stream is closed after decoding. Errors opening or reading the Uri are not
			// caught here and reach the caller.
			using (Stream stream = Application.Context.ContentResolver.OpenInputStream (uri)) {
				return await BitmapFactory.DecodeStreamAsync (stream);
			}
		}


		public static Bitmap DecodeResource (Android.Content.Res.Resources resources, int resId, int size)
		{
			try {
				BitmapFactory.Options options = new BitmapFactory.Options ();
				// This first pass only fills OutWidth and OutHeight and allocates no pixels.
				options.InJustDecodeBounds = true;
				BitmapFactory.DecodeResource (resources, resId, options);
				options.InSampleSize = CalculateInSampleSize (options, size, size);
				options.InJustDecodeBounds = false;
				return BitmapFactory.DecodeResource (resources, resId, options);
			} catch (Exception ex) {
				System.Console.WriteLine(ex.ToString());
			}
			return null;
		}

		public static async Task<Bitmap> DecodeBitmapAsync (string path, int size)
		{
			try {
				BitmapFactory.Options options = new BitmapFactory.Options ();
				options.InJustDecodeBounds = true;
				await BitmapFactory.DecodeFileAsync (path, options);
				options.InSampleSize = CalculateInSampleSize (options, size, size);
				options.InJustDecodeBounds = false;
				return await BitmapFactory.DecodeFileAsync (path, options);
			} catch (Exception ex) {
				System.Console.WriteLine(ex.ToString());
			}
			return null;
		}

		/// <summary>
		/// The factor doubles while both halved sides still exceed the request, so both decoded
		/// sides stay at least the requested size. For example, 4000x3000 with 600 gives halves of
		/// 2000x1500, then factors 2 and 4. 500 is not above 600, so 4 is returned and the decode
		/// comes out 1000x750.
		/// </summary>
		public static int CalculateInSampleSize (BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			int height = options.OutHeight;
			int width = options.OutWidth;
			int inSampleSize = 1;

			if (height > reqHeight || width > reqWidth) {
				int halfHeight = height / 2;
				int halfWidth = width / 2;

				while ((halfHeight / inSampleSize) > reqHeight
				       && (halfWidth / inSampleSize) > reqWidth) {
					inSampleSize *= 2;
				}
			}
			return inSampleSize;
		}

		private static int ExifToDegrees (Android.Media.ExifInterface aExif)
		{
			// A missing attribute reads as 0. Like any orientation other than the three rotations,
			// it maps to 0 degrees.
			Android.Media.Orientation orientation = (Android.Media.Orientation) aExif.GetAttributeInt ("Orientation", 0);
			if (orientation == Android.Media.Orientation.Rotate90)
			{
				return 90;
			}
			if (orientation == Android.Media.Orientation.Rotate180)
			{
				return 180;
			}
			if (orientation == Android.Media.Orientation.Rotate270)
			{
				return 270;
			}
			return 0;
		}
	}
}
