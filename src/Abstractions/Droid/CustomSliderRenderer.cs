/*
 * Replaces the native seek bar's touch listener so that the CustomSlider is told when a drag
 * starts and ends.
 */
using MusicMaker.Abstractions;
using MusicMaker.Abstractions.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof (CustomSlider), typeof (CustomSliderRenderer))]
namespace MusicMaker.Abstractions.Droid
{
	public class CustomSliderRenderer : SliderRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Slider> e)
		{
			base.OnElementChanged(e);

			// The native control may not exist yet; the listener is attached only once it does.
			if (Control != null) {
				Control.SetOnTouchListener(new TouchListener(Element as CustomSlider));
			}
		}
	}
}
