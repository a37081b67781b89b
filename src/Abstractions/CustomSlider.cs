/*
 * A Slider whose touch events fire only when outside code calls OnSliderTouchDown or
 * OnSliderTouchUp. With no subscribers, those calls do nothing.
 */
using System;
using Xamarin.Forms;

namespace MusicMaker.Abstractions
{
	public class CustomSlider : Slider
	{
		public event EventHandler SliderTouchDown;
		public event EventHandler SliderTouchUp;

		public void OnSliderTouchDown()
		{
			if (SliderTouchDown != null)
			{
				SliderTouchDown(this, EventArgs.Empty);
			}
		}

		public void OnSliderTouchUp()
		{
			if (SliderTouchUp != null)
			{
				SliderTouchUp(this, EventArgs.Empty);
			}
		}
	}
}
