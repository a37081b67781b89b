using Xamarin.Forms;

namespace MusicMaker.Abstractions
{
	/// <summary>
	/// Label whose FontName is an .otf asset name without its extension. The Android renderer loads
	/// that asset.
	/// </summary>
	public class CustomFontLabel : Label
	{
		/// <summary>
		/// The font name property.
		/// </summary>
		public static readonly BindableProperty FontNameProperty =
			BindableProperty.Create(nameof(FontName),typeof(string),typeof(CustomFontLabel),string.Empty);

		/// <summary>
		/// Gets or sets the name of the font.
		/// </summary>
		/// <value>The name of the font.</value>
		public string FontName
		{
			get { return (string)GetValue (FontNameProperty); }
			set { SetValue (FontNameProperty, value); }
		}
	}
}
