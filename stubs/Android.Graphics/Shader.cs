// Stand-in for Android.Graphics.Shader and BitmapShader (Xamarin.Android), mapped to SkiaSharp shaders.
using SkiaSharp;

namespace Android.Graphics
{
	public abstract class Shader
	{
		public enum TileMode
		{
			Clamp,
			Repeat,
			Mirror
		}

		protected Shader()
		{
			LocalMatrix = SKMatrix.Identity;
		}

		internal SKMatrix LocalMatrix { get; private set; }

		public void SetLocalMatrix(Matrix matrix)
		{
			LocalMatrix = matrix == null ? SKMatrix.Identity : matrix.Value;
		}

		internal abstract SKShader ToSKShader();

		internal static SKShaderTileMode ToSKTileMode(TileMode mode)
		{
			switch (mode)
			{
				case TileMode.Repeat: return SKShaderTileMode.Repeat;
				case TileMode.Mirror: return SKShaderTileMode.Mirror;
				default: return SKShaderTileMode.Clamp;
			}
		}
	}

	public class BitmapShader : Shader
	{
		private readonly Bitmap bitmap;
		private readonly TileMode tileX;
		private readonly TileMode tileY;

		public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY)
		{
			this.bitmap = bitmap;
			this.tileX = tileX;
			this.tileY = tileY;
		}

		internal override SKShader ToSKShader()
		{
			return bitmap.SKBitmap.ToShader(ToSKTileMode(tileX), ToSKTileMode(tileY), Bitmap.Sampling(true), LocalMatrix);
		}
	}
}
