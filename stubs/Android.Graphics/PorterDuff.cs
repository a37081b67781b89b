// Stand-in for Android.Graphics.PorterDuff, PorterDuffXfermode, PorterDuffColorFilter, Xfermode and ColorFilter (Xamarin.Android), mapped to SkiaSharp blend modes.
using SkiaSharp;

namespace Android.Graphics
{
	public class PorterDuff
	{
		public enum Mode
		{
			Clear,
			Src,
			Dst,
			SrcOver,
			DstOver,
			SrcIn,
			DstIn,
			SrcOut,
			DstOut,
			SrcAtop,
			DstAtop,
			Xor,
			Darken,
			Lighten,
			Multiply,
			Screen,
			Add,
			Overlay
		}

		internal static SKBlendMode ToSKBlendMode(Mode mode)
		{
			switch (mode)
			{
				case Mode.Clear: return SKBlendMode.Clear;
				case Mode.Src: return SKBlendMode.Src;
				case Mode.Dst: return SKBlendMode.Dst;
				case Mode.DstOver: return SKBlendMode.DstOver;
				case Mode.SrcIn: return SKBlendMode.SrcIn;
				case Mode.DstIn: return SKBlendMode.DstIn;
				case Mode.SrcOut: return SKBlendMode.SrcOut;
				case Mode.DstOut: return SKBlendMode.DstOut;
				case Mode.SrcAtop: return SKBlendMode.SrcATop;
				case Mode.DstAtop: return SKBlendMode.DstATop;
				case Mode.Xor: return SKBlendMode.Xor;
				case Mode.Darken: return SKBlendMode.Darken;
				case Mode.Lighten: return SKBlendMode.Lighten;
				case Mode.Multiply: return SKBlendMode.Modulate;
				case Mode.Screen: return SKBlendMode.Screen;
				case Mode.Add: return SKBlendMode.Plus;
				case Mode.Overlay: return SKBlendMode.Overlay;
				default: return SKBlendMode.SrcOver;
			}
		}
	}

	public class Xfermode
	{
		internal SKBlendMode BlendMode { get; set; } = SKBlendMode.SrcOver;
	}

	public class PorterDuffXfermode : Xfermode
	{
		public PorterDuffXfermode(PorterDuff.Mode mode)
		{
			BlendMode = PorterDuff.ToSKBlendMode(mode);
		}
	}

	public abstract class ColorFilter
	{
		internal abstract SKColorFilter ToSKColorFilter();
	}

	public class PorterDuffColorFilter : ColorFilter
	{
		private readonly Color color;
		private readonly PorterDuff.Mode mode;

		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
		{
			this.color = color;
			this.mode = mode;
		}

		internal override SKColorFilter ToSKColorFilter()
		{
			return SKColorFilter.CreateBlendMode(new SKColor(unchecked((uint)color.ToArgb())), PorterDuff.ToSKBlendMode(mode));
		}
	}
}
