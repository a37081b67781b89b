// Stand-in for Android.Graphics.Color (Xamarin.Android): a 32-bit ARGB colour value.
using System;
using System.Globalization;

namespace Android.Graphics
{
	public struct Color
	{
		private readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public byte A
		{
			get { return (byte)((argb >> 24) & 0xFF); }
		}

		public byte R
		{
			get { return (byte)((argb >> 16) & 0xFF); }
		}

		public byte G
		{
			get { return (byte)((argb >> 8) & 0xFF); }
		}

		public byte B
		{
			get { return (byte)(argb & 0xFF); }
		}

		public int ToArgb()
		{
			return argb;
		}

		public static Color FromArgb(int a, int r, int g, int b)
		{
			return new Color(((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF));
		}

		/// <summary>
		/// Reads only #RRGGBB and #AARRGGBB, while Android's ParseColor also accepts names such as
		/// red or gray.
		/// </summary>
		public static Color ParseColor(string colorString)
		{
			if (colorString != null && colorString.Length > 1 && colorString[0] == '#')
			{
				string hex = colorString.Substring(1);
				uint value;
				if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
				{
					if (hex.Length == 6)
					{
						value |= 0xFF000000;
					}
					return new Color(unchecked((int)value));
				}
			}
			throw new ArgumentException("Unknown color");
		}
	}
}
