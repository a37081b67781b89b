/*
 * Draws a TabView as a background drawable. It chooses the active or inactive file name from the
 * tab's active flag and looks it up among the package's drawables by name. The image is set when
 * the element is attached and again whenever its Active property changes.
 */
using System.ComponentModel;
using MusicMaker.Abstractions;
using MusicMaker.Abstractions.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(TabView), typeof(TabViewRenderer))]
namespace MusicMaker.Abstractions.Droid
{
	public class TabViewRenderer : BoxRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
		{
			base.OnElementChanged(e);

			UpdateImage();
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == TabView.ActiveProperty.PropertyName)
			{
				UpdateImage();
			}
		}

		void UpdateImage()
		{
			var tab = Element as TabView;
			var filename = tab.active ? tab.activeImageFilename : tab.inactiveImageFilename;
			SetBackgroundDrawable(Resources.GetDrawable(Resources.GetIdentifier(filename, "drawable", Context.ApplicationContext.PackageName)));
		}
	}
}
