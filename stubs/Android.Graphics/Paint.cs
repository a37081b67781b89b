// Stand-in for Android.Graphics.Paint (Xamarin.Android): drawing style and colour, backed by SkiaSharp's SKPaint.
using SkiaSharp;

namespace Android.Graphics
{
	public class Paint
	{
		public enum Style
		{
			Fill,
			Stroke,
			FillAndStroke
		}

		private readonly SKPaint skPaint = new SKPaint { Color = SKColors.Black };
		private Shader shader;

		public Color Color
		{
			get { return new Color(unchecked((int)(uint)skPaint.Color)); }
			set { skPaint.Color = new SKColor(unchecked((uint)value.ToArgb())); }
		}

		public float StrokeWidth
		{
			get { return skPaint.StrokeWidth; }
			set { skPaint.StrokeWidth = value; }
		}

		public void SetStyle(Style style)
		{
			switch (style)
			{
				case Style.Stroke:
					skPaint.Style = SKPaintStyle.Stroke;
					break;
				case Style.FillAndStroke:
					skPaint.Style = SKPaintStyle.StrokeAndFill;
					break;
				default:
					skPaint.Style = SKPaintStyle.Fill;
					break;
			}
		}

		public ColorFilter SetColorFilter(ColorFilter filter)
		{
			skPaint.ColorFilter = filter == null ? null : filter.ToSKColorFilter();
			return filter;
		}

		public Xfermode SetXfermode(Xfermode xfermode)
		{
			skPaint.BlendMode = xfermode == null ? SKBlendMode.SrcOver : xfermode.BlendMode;
			return xfermode;
		}

		public Shader SetShader(Shader shader)
		{
			this.shader = shader;
			return shader;
		}

		public PathEffect SetPathEffect(PathEffect effect)
		{
			skPaint.PathEffect = effect == null ? null : effect.ToSKPathEffect();
			return effect;
		}

		internal SKPaint ToSKPaint()
		{
			skPaint.Shader = shader == null ? null : shader.ToSKShader();
			return skPaint;
		}
	}
}
