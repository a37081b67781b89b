/*
 * Draws an InstrumentLoopView as a gradient with label and instrument bitmaps, and turns raw
 * touches into the view's tap and drag callbacks. A press reports OnTouchBegan. An upward move
 * past the touch slop claims the gesture from parents and starts a drag, and later moves send
 * deltas in density-independent units. Lift or cancel ends the touch and any drag. The gradient
 * drawable is kept in a field so a gradient end color change can recolor it in place without
 * rebuilding the layers.
 */
using System.ComponentModel;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MusicMaker;
using MusicMaker.Droid;
using Android.Views;

[assembly: ExportRenderer(typeof(InstrumentLoopView), typeof(InstrumentLoopBoxViewRenderer))]

namespace MusicMaker.Droid
{
	public class InstrumentLoopBoxViewRenderer : BoxRenderer
	{
		private GradientDrawable gradient;

		/// <summary>
		/// Minimum movement in pixels before a move counts as a drag.
		/// </summary>
		private int touchSlop;
		private float density;

		private InstrumentLoopView instrumentLoop;

		private float downX, downY, lastX, lastY;

		public InstrumentLoopBoxViewRenderer() : base()
		{
			var config = Android.Views.ViewConfiguration.Get(Forms.Context);
			touchSlop = config.ScaledTouchSlop;

			if (Android.OS.Build.VERSION.SdkInt <= Android.OS.BuildVersionCodes.JellyBean)
			{
				// On Jelly Bean and older the slop is quartered, e.g. 16 px becomes 4 px.
				touchSlop = touchSlop / 4;
			}

			// Used to turn pixel positions and deltas into density-independent units for the
			// element.
			density = Resources.DisplayMetrics.Density;
		}

		protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
		{
			base.OnElementChanged(e);

			if (e.OldElement == null)
			{
				// Captured once; OnTouchEvent relies on it being set.
				instrumentLoop = e.NewElement as InstrumentLoopView;

				gradient = new GradientDrawable(GradientDrawable.Orientation.TopBottom, new int[] { instrumentLoop.GradientStartColor.ToAndroid().ToArgb(), instrumentLoop.GradientEndColor.ToAndroid().ToArgb() });
				gradient.SetCornerRadius(6);

				var labelDrawable = (BitmapDrawable)Resources.GetDrawable(Resources.GetIdentifier(Config.GetDrawerLoopLabelFilename(instrumentLoop.loop.name), "drawable", Context.ApplicationContext.PackageName));
				labelDrawable.Gravity = GravityFlags.BottomRight;

				var instrumentDrawable = (BitmapDrawable)Resources.GetDrawable(Resources.GetIdentifier(Config.GetDrawerLoopInstrumentFilename(instrumentLoop.loop.instrument.name), "drawable", Context.ApplicationContext.PackageName));
				instrumentDrawable.Gravity = GravityFlags.TopLeft;

				var layerdrawable = new LayerDrawable(new Drawable[] { gradient, labelDrawable, instrumentDrawable });
				// Layer 1 is the label at bottom right, inset 8 px from the right and bottom;
				// layer 2 is the instrument at top left, inset from the top and left.
				layerdrawable.SetLayerInset(1, 0, 0, 8, 8);
				layerdrawable.SetLayerInset(2, 8, 8, 0, 0);

				this.SetBackgroundDrawable(layerdrawable);
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == InstrumentLoopView.GradientEndColorProperty.PropertyName)
			{
				var l = (Element as InstrumentLoopView);

				gradient.SetColors(new int[] { l.GradientStartColor.ToAndroid().ToArgb(), l.GradientEndColor.ToAndroid().ToArgb() });
			}
		}

		public override bool OnTouchEvent(MotionEvent ev)
		{
			// Not consuming the down event means the rest of the gesture goes elsewhere.
			if (!instrumentLoop.IsEnabled)
			{
				return false;
			}

			switch (ev.ActionMasked)
			{
				case MotionEventActions.Down:
					{
						instrumentLoop.OnTouchBegan();

						// Only the first pointer is tracked.
						lastX = downX = ev.GetX(0);
						lastY = downY = ev.GetY(0);
						break;
					}

				case MotionEventActions.Move:
					{
						var curX = ev.GetX(0);
						var curY = ev.GetY(0);

						if (instrumentLoop.IsDragging)
						{
							instrumentLoop.OnDragTouchMoved((curX - lastX) / density, (curY - lastY) / density);
						}
						else if (downY - curY > touchSlop)
						{
							// Keeps parents, such as a scroll container, from taking over the
							// gesture once dragging starts.
							this.RequestDisallowInterceptTouchEvent(true);

							instrumentLoop.OnTouchMoved();
							// Drag start uses raw screen coordinates, while later moves send
							// view-relative deltas.
							instrumentLoop.OnDragTouchBegan(ev.RawX / density, ev.RawY / density);
						}

						// Updated on every move, so each delta is measured since the previous
						// event, not since the press.
						lastX = curX;
						lastY = curY;

						break;
					}

				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					{
						// Lets parents intercept again for the next gesture.
						this.RequestDisallowInterceptTouchEvent(false);
						instrumentLoop.OnTouchEnded();

						if (instrumentLoop.IsDragging)
						{
							instrumentLoop.OnDragTouchEnded(false);
						}

						break;
					}
			}

			// Consuming every event while enabled keeps Move and Up events arriving here.
			return true;
		}
	}
}
