// Stand-in for Xamarin.Forms (views): Image, Label, Entry, Slider, BoxView, WebView and their sources.
using System;

namespace Xamarin.Forms
{
	public abstract class ImageSource : Element
	{
		public static ImageSource FromFile(string file)
		{
			return new FileImageSource { File = file };
		}

		public static ImageSource FromUri(Uri uri)
		{
			return new UriImageSource { Uri = uri };
		}

		public static implicit operator ImageSource(string file)
		{
			return FromFile(file);
		}
	}

	public class FileImageSource : ImageSource
	{
		public string File { get; set; }

		public override string ToString()
		{
			return File;
		}
	}

	public class UriImageSource : ImageSource
	{
		public Uri Uri { get; set; }

		public override string ToString()
		{
			return Uri.ToString();
		}
	}

	public class Image : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Of<ImageSource>("Source", null, true);
		public static readonly BindableProperty AspectProperty = BindableProperty.Of("Aspect", Aspect.AspectFit);

		public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
		public Aspect Aspect { get { return (Aspect)GetValue(AspectProperty); } set { SetValue(AspectProperty, value); } }
	}

	public class Label : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Of<string>("Text", null, true);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Of("TextColor", Color.Default);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Of("FontSize", 14.0, true);

		public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
		public Color TextColor { get { return (Color)GetValue(TextColorProperty); } set { SetValue(TextColorProperty, value); } }
		public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
		public TextAlignment XAlign { get; set; }
		public TextAlignment YAlign { get; set; }
		public LineBreakMode LineBreakMode { get; set; } = LineBreakMode.WordWrap;
		public FontAttributes FontAttributes { get; set; }

		/// <summary>
		/// Text is not measured by the platform here: width is half the font size per character, so
		/// 10 characters at size 14 give 70, and wider wrapped text takes ceil(width / constraint)
		/// lines of 1.25 times the font size.
		/// </summary>
		internal override Size Measure(double widthConstraint, double heightConstraint)
		{
			double width = (Text ?? "").Length * FontSize * 0.5;
			double lines = 1;
			if (width > widthConstraint && LineBreakMode == LineBreakMode.WordWrap)
			{
				lines = Math.Ceiling(width / widthConstraint);
				width = widthConstraint;
			}
			return new Size(Math.Min(width, widthConstraint), lines * FontSize * 1.25);
		}
	}

	public class Entry : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Of<string>("Text", null);

		public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
		public string Placeholder { get; set; }
		public Color TextColor { get; set; }

		internal override Size Measure(double widthConstraint, double heightConstraint)
		{
			return new Size(Math.Min(200, widthConstraint), 40);
		}
	}

	public class Slider : View
	{
		public static readonly BindableProperty ValueProperty = BindableProperty.Of("Value", 0.0);

		public double Minimum { get; set; }
		public double Maximum { get; set; } = 1;
		/// <summary>
		/// Value is clamped only when it is set; unlike Xamarin.Forms, later changes to Minimum or
		/// Maximum leave Value as it is.
		/// </summary>
		public double Value { get { return (double)GetValue(ValueProperty); } set { SetValue(ValueProperty, Math.Min(Maximum, Math.Max(Minimum, value))); } }

		internal override Size Measure(double widthConstraint, double heightConstraint)
		{
			return new Size(Math.Min(200, widthConstraint), 40);
		}
	}

	public class BoxView : View
	{
		public Color Color { get; set; }

		internal override Size Measure(double widthConstraint, double heightConstraint)
		{
			return new Size(40, 40);
		}
	}

	public class WebViewSource : BindableObject
	{
	}

	public class HtmlWebViewSource : WebViewSource
	{
		public string Html { get; set; }
		public string BaseUrl { get; set; }
	}

	public class UrlWebViewSource : WebViewSource
	{
		public string Url { get; set; }
	}

	public class WebView : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Of<WebViewSource>("Source", null);

		public WebViewSource Source { get { return (WebViewSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
	}
}
