// Stand-in for Android.Graphics.Canvas (Xamarin.Android): draws into a Bitmap through SkiaSharp's SKCanvas.
using SkiaSharp;

namespace Android.Graphics
{
	public class Canvas
	{
		private readonly SKCanvas skCanvas;

		/// <summary>
		/// Accepts any bitmap, while Android throws on an immutable one; this Bitmap does not track
		/// mutability.
		/// </summary>
		public Canvas(Bitmap bitmap)
		{
			skCanvas = new SKCanvas(bitmap.SKBitmap);
		}

		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
		{
			using (SKImage image = SKImage.FromBitmap(bitmap.SKBitmap))
			{
				skCanvas.DrawImage(image, left, top, Bitmap.Sampling(true), paint == null ? null : paint.ToSKPaint());
			}
		}

		public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
		{
			SKRect source = src == null ? new SKRect(0, 0, bitmap.Width, bitmap.Height) : src.ToSKRect();
			using (SKImage image = SKImage.FromBitmap(bitmap.SKBitmap))
			{
				skCanvas.DrawImage(image, source, dst.ToSKRect(), Bitmap.Sampling(true), paint == null ? null : paint.ToSKPaint());
			}
		}

		public void DrawRect(float left, float top, float right, float bottom, Paint paint)
		{
			skCanvas.DrawRect(new SKRect(left, top, right, bottom), paint.ToSKPaint());
		}

		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
		{
			skCanvas.DrawRoundRect(rect.ToSKRect(), rx, ry, paint.ToSKPaint());
		}
	}
}
