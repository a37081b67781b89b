/*
 * A BoxView whose bindable properties hold the look of one track-loop cell: border colour,
 * gradient start and end colours, and label, instrument and voice-effect image names. The defaults
 * describe an empty cell: the configured border colour, a transparent gradient and no images.
 * InstrumentTrackLoop resets to exactly these values when a loop is deleted. Because these are
 * bindable properties, each change raises a property-changed notification.
 */
using Xamarin.Forms;

namespace MusicMaker.Abstractions.Droid
{
	public class InstrumentTrackLoopView : BoxView
	{
		/// <summary>
		/// InstrumentTrackLoop.Highlight switches this between white and this default.
		/// </summary>
		public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(InstrumentTrackLoopView), Config.TrackLoopBorderColor);

		/// <summary>
		/// The start and end colours are set from Config by loop name. Transparent means the cell
		/// holds no loop.
		/// </summary>
		public static readonly BindableProperty GradientStartColorProperty =
			BindableProperty.Create(nameof(GradientStartColor), typeof(Color), typeof(InstrumentTrackLoopView), Color.Transparent);

		public static readonly BindableProperty GradientEndColorProperty =
			BindableProperty.Create(nameof(GradientEndColor), typeof(Color), typeof(InstrumentTrackLoopView), Color.Transparent);

		/// <summary>
		/// A null image name means that image is not shown.
		/// </summary>
		public static readonly BindableProperty LabelImageNameProperty =
			BindableProperty.Create(nameof(LabelImageName), typeof(string), typeof(InstrumentTrackLoopView), null);

		public static readonly BindableProperty InstrumentImageNameProperty =
			BindableProperty.Create(nameof(InstrumentImageName), typeof(string), typeof(InstrumentTrackLoopView), null);

		public static readonly BindableProperty VoiceEffectImageNameProperty =
			BindableProperty.Create(nameof(VoiceEffectImageName), typeof(string), typeof(InstrumentTrackLoopView), null);

		public Color BorderColor
		{
			get { return (Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		public Color GradientStartColor
		{
			get { return (Color)GetValue(GradientStartColorProperty); }
			set { SetValue(GradientStartColorProperty, value); }
		}

		public Color GradientEndColor
		{
			get { return (Color)GetValue(GradientEndColorProperty); }
			set { SetValue(GradientEndColorProperty, value); }
		}

		public string LabelImageName
		{
			get { return (string)GetValue(LabelImageNameProperty); }
			set { SetValue(LabelImageNameProperty, value); }
		}

		public string InstrumentImageName
		{
			get { return (string)GetValue(InstrumentImageNameProperty); }
			set { SetValue(InstrumentImageNameProperty, value); }
		}

		public string VoiceEffectImageName
		{
			get { return (string)GetValue(VoiceEffectImageNameProperty); }
			set { SetValue(VoiceEffectImageNameProperty, value); }
		}
	}
}
