/*
 * Renders the custom-font label on Android by loading a typeface from the app's assets when the
 * label is attached, and putting it back on the native text view whenever the label's text
 * changes.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MusicMaker.Abstractions;
using MusicMaker.Abstractions.Droid;
using System.ComponentModel;

[assembly: ExportRenderer (typeof (CustomFontLabel), typeof (CustomFontLabelRenderer))]
namespace MusicMaker.Abstractions.Droid
{
	public class CustomFontLabelRenderer : LabelRenderer
	{
		/// <summary>
		/// Kept so the typeface loaded once in OnElementChanged can be applied again when the text
		/// changes.
		/// </summary>
		private Typeface typeface;

		public CustomFontLabelRenderer()
		{

		}

		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);

			var view = Element as CustomFontLabel;
			var label = Control as TextView;

			// The asset name is FontName plus ".otf", so a FontName of "Foo" loads the asset
			// "Foo.otf" from the assets root.
			typeface = Typeface.CreateFromAsset (Forms.Context.Assets, view.FontName+".otf");
			label.Typeface = typeface;
		}

		protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged (sender, e);
			// Only text changes trigger this; the cached typeface is set again after the base
			// renderer has updated the text.
			if (e.PropertyName == Label.TextProperty.PropertyName) {
				Control.Typeface = typeface;
			}
		}
	}
}
