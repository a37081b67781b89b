// Stand-in for Xamarin.Forms (value types): Color, Rectangle, Point, Size, Thickness and the small enums the app uses.
using System;

namespace Xamarin.Forms
{
	public struct Point
	{
		public double X { get; set; }
		public double Y { get; set; }

		public Point(double x, double y)
		{
			X = x;
			Y = y;
		}
	}

	public struct Size
	{
		public double Width { get; set; }
		public double Height { get; set; }

		public Size(double width, double height)
		{
			Width = width;
			Height = height;
		}
	}

	public struct SizeRequest
	{
		public Size Request { get; set; }
		public Size Minimum { get; set; }

		public SizeRequest(Size request)
		{
			Request = request;
			Minimum = request;
		}
	}

	public struct Rectangle
	{
		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }

		public Rectangle(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public Rectangle(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height)
		{
		}

		public double Left { get { return X; } set { Width += X - value; X = value; } }
		public double Top { get { return Y; } set { Height += Y - value; Y = value; } }
		public double Right { get { return X + Width; } }
		public double Bottom { get { return Y + Height; } }
		public Point Location { get { return new Point(X, Y); } }
		public Size Size { get { return new Size(Width, Height); } }
		public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }

		public bool IntersectsWith(Rectangle r)
		{
			return !(r.X >= Right || r.Right <= X || r.Y >= Bottom || r.Bottom <= Y);
		}

		public override string ToString()
		{
			return string.Format("{{X={0} Y={1} Width={2} Height={3}}}", X, Y, Width, Height);
		}
	}

	public struct Thickness
	{
		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }

		public Thickness(double uniform) : this(uniform, uniform, uniform, uniform)
		{
		}

		public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical)
		{
		}

		public Thickness(double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public double HorizontalThickness { get { return Left + Right; } }
		public double VerticalThickness { get { return Top + Bottom; } }

		public static implicit operator Thickness(double uniform)
		{
			return new Thickness(uniform);
		}
	}

	public struct Color
	{
		public double R { get; private set; }
		public double G { get; private set; }
		public double B { get; private set; }
		public double A { get; private set; }
		bool isDefault;

		public Color(double r, double g, double b, double a)
		{
			R = Clamp(r);
			G = Clamp(g);
			B = Clamp(b);
			A = Clamp(a);
			isDefault = false;
		}

		public Color(double r, double g, double b) : this(r, g, b, 1)
		{
		}

		static double Clamp(double v)
		{
			return Math.Min(1, Math.Max(0, v));
		}

		public static Color Default { get { return new Color { isDefault = true, A = -1 }; } }
		public bool IsDefault { get { return isDefault; } }
		public static readonly Color Transparent = new Color(0, 0, 0, 0);
		public static readonly Color White = new Color(1, 1, 1);
		public static readonly Color Black = new Color(0, 0, 0);

		public static Color FromRgba(int r, int g, int b, int a)
		{
			return new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
		}

		public static Color FromHex(string hex)
		{
			hex = hex.TrimStart('#');
			// Only the six-digit form gets an opaque alpha prefix here, unlike Xamarin.Forms,
			// which also expands three- and four-digit forms. In this stub "#F00" is parsed as
			// 0xF00, giving alpha 0, red 0, green 0x0F and blue 0, so it comes out as a fully
			// transparent colour rather than red.
			if (hex.Length == 6)
			{
				hex = "FF" + hex;
			}
			uint v = Convert.ToUInt32(hex, 16);
			return FromRgba((int)((v >> 16) & 0xFF), (int)((v >> 8) & 0xFF), (int)(v & 0xFF), (int)(v >> 24));
		}

		public double Luminosity
		{
			get { return (Math.Max(R, Math.Max(G, B)) + Math.Min(R, Math.Min(G, B))) / 2; }
		}

		public Color AddLuminosity(double delta)
		{
			double max = Math.Max(R, Math.Max(G, B)), min = Math.Min(R, Math.Min(G, B));
			double l = (max + min) / 2, h = 0, s = 0, d = max - min;
			if (d > 0)
			{
				s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
				h = max == R ? (G - B) / d + (G < B ? 6 : 0) : max == G ? (B - R) / d + 2 : (R - G) / d + 4;
				h /= 6;
			}
			return FromHsla(h, s, Clamp(l + delta), A);
		}

		static Color FromHsla(double h, double s, double l, double a)
		{
			if (s == 0)
			{
				return new Color(l, l, l, a);
			}
			double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
			return new Color(Hue(p, q, h + 1 / 3.0), Hue(p, q, h), Hue(p, q, h - 1 / 3.0), a);
		}

		static double Hue(double p, double q, double t)
		{
			if (t < 0) t += 1;
			if (t > 1) t -= 1;
			if (t < 1 / 6.0) return p + (q - p) * 6 * t;
			if (t < 1 / 2.0) return q;
			if (t < 2 / 3.0) return p + (q - p) * (2 / 3.0 - t) * 6;
			return p;
		}

		public override string ToString()
		{
			return isDefault ? "Default" : string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", (int)(A * 255), (int)(R * 255), (int)(G * 255), (int)(B * 255));
		}
	}

	public enum AbsoluteLayoutFlags
	{
		None = 0,
		XProportional = 1,
		YProportional = 2,
		WidthProportional = 4,
		HeightProportional = 8,
		PositionProportional = 3,
		SizeProportional = 12,
		All = 15,
	}

	public enum StackOrientation { Vertical, Horizontal }
	public enum ScrollOrientation { Vertical, Horizontal, Both }
	public enum ScrollToPosition { MakeVisible, Start, Center, End }
	public enum TextAlignment { Start, Center, End }
	public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
	public enum Aspect { AspectFit, AspectFill, Fill }
	public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource }
	public enum TargetPlatform { Other, iOS, Android, WinPhone, Windows }
	public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop }
	public enum GridUnitType { Absolute, Star, Auto }

	[Flags]
	public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

	public struct LayoutOptions
	{
		public int Alignment { get; private set; }
		public static readonly LayoutOptions Start = new LayoutOptions { Alignment = 0 };
		public static readonly LayoutOptions Center = new LayoutOptions { Alignment = 1 };
		public static readonly LayoutOptions End = new LayoutOptions { Alignment = 2 };
		public static readonly LayoutOptions Fill = new LayoutOptions { Alignment = 3 };
	}

	public struct GridLength
	{
		public double Value { get; private set; }
		public GridUnitType GridUnitType { get; private set; }

		public GridLength(double value, GridUnitType type)
		{
			Value = value;
			GridUnitType = type;
		}

		public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
		public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);
		public bool IsAuto { get { return GridUnitType == GridUnitType.Auto; } }
	}

	public class Easing
	{
		readonly Func<double, double> function;

		public Easing(Func<double, double> easingFunc)
		{
			function = easingFunc;
		}

		public double Ease(double v)
		{
			return function(v);
		}

		public static readonly Easing Linear = new Easing(x => x);
		public static readonly Easing CubicOut = new Easing(x => 1 - Math.Pow(1 - x, 3));
		public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? 4 * x * x * x : 1 - Math.Pow(-2 * x + 2, 3) / 2);
		public static readonly Easing SpringOut = new Easing(x => (x - 1) * (x - 1) * ((1.70158 + 1) * (x - 1) + 1.70158) + 1);
		/// <summary>
		/// BounceOut is the identity curve in this stub, unlike Xamarin.Forms, where it bounces
		/// before settling at 1.
		/// </summary>
		public static readonly Easing BounceOut = new Easing(x => x);
	}
}
