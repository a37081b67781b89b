/*
 * Forwards raw touch-down and touch-up events from the native seek bar to the CustomSlider without
 * consuming them.
 */
using System;
using Android.Runtime;
using Android.Views;
using MusicMaker.Abstractions;
using MusicMaker.Abstractions.Droid;

namespace MusicMaker.Abstractions.Droid
{
	public class TouchListener : Java.Lang.Object, View.IOnTouchListener
	{
		private readonly CustomSlider slider;

		public TouchListener(CustomSlider slider)
		{
			this.slider = slider;
		}

		public bool OnTouch(global::Android.Views.View v, MotionEvent e)
		{
			if (e.ActionMasked == MotionEventActions.Down)
				slider.OnSliderTouchDown();

			// The up callback is posted, so it runs after the current touch event has finished
			// being dispatched.
			if (e.ActionMasked == MotionEventActions.Up)
				v.Post(() => slider.OnSliderTouchUp());

			// Returning false leaves the event unconsumed, so the seek bar still handles dragging
			// itself.
			return false;
		}
	}
}
