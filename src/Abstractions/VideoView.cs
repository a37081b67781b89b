/*
 * A view with two bindable properties: Filename, null by default, and ShouldPlay, true by default.
 * Setting either raises a property-changed notification for whatever renders the view.
 */
using Xamarin.Forms;

namespace MusicMaker.Abstractions
{
	public class VideoView : View
	{
		public static readonly BindableProperty FilenameProperty =
			BindableProperty.Create(nameof(Filename), typeof(string), typeof(VideoView), null);

		public static readonly BindableProperty ShouldPlayProperty =
			BindableProperty.Create(nameof(ShouldPlay), typeof(bool), typeof(VideoView), true);

		public string Filename
		{
			get { return (string)GetValue(FilenameProperty); }
			set { SetValue(FilenameProperty, value); }
		}

		public bool ShouldPlay
		{
			get { return (bool)GetValue(ShouldPlayProperty); }
			set { SetValue(ShouldPlayProperty, value); }
		}
	}
}
