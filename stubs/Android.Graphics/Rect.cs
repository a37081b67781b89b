// Stand-in for Android.Graphics.Rect and RectF (Xamarin.Android): integer and float rectangles.
using SkiaSharp;

namespace Android.Graphics
{
	public class Rect
	{
		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public int Left { get; set; }

		public int Top { get; set; }

		public int Right { get; set; }

		public int Bottom { get; set; }

		public int Width()
		{
			return Right - Left;
		}

		public int Height()
		{
			return Bottom - Top;
		}

		internal SKRect ToSKRect()
		{
			return new SKRect(Left, Top, Right, Bottom);
		}
	}

	public class RectF
	{
		public RectF(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public float Left { get; set; }

		public float Top { get; set; }

		public float Right { get; set; }

		public float Bottom { get; set; }

		public float Width()
		{
			return Right - Left;
		}

		public float Height()
		{
			return Bottom - Top;
		}

		public void Offset(float dx, float dy)
		{
			Left += dx;
			Top += dy;
			Right += dx;
			Bottom += dy;
		}

		internal SKRect ToSKRect()
		{
			return new SKRect(Left, Top, Right, Bottom);
		}
	}
}
