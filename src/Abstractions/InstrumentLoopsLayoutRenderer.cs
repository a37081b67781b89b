/*
 * Renderer for InstrumentLoopsLayout that turns off motion-event splitting so its children do not
 * receive separate simultaneous touches.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MusicMaker.Droid;
using MusicMaker.Abstractions;

[assembly: ExportRenderer(typeof(InstrumentLoopsLayout), typeof(InstrumentLoopsLayoutRenderer))]

namespace MusicMaker.Abstractions
{
	public class InstrumentLoopsLayoutRenderer : VisualElementRenderer<AbsoluteLayout>
	{
		public InstrumentLoopsLayoutRenderer() : base()
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<AbsoluteLayout> e)
		{
			base.OnElementChanged(e);

			// Applied once, when the native view is first attached.
			if (e.OldElement == null)
			{
				// Disable simutaneous touch events for this layout
				MotionEventSplittingEnabled = false;
			}
		}
	}
}
