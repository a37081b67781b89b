// Stand-in for Android.Graphics.Matrix (Xamarin.Android): a 3x3 transform backed by SkiaSharp's SKMatrix.
using SkiaSharp;

namespace Android.Graphics
{
	public class Matrix
	{
		public Matrix()
		{
			Value = SKMatrix.Identity;
		}

		internal SKMatrix Value { get; private set; }

		public void SetScale(float sx, float sy)
		{
			Value = SKMatrix.CreateScale(sx, sy);
		}

		public bool PostTranslate(float dx, float dy)
		{
			Value = SKMatrix.Concat(SKMatrix.CreateTranslation(dx, dy), Value);
			return true;
		}
	}
}
