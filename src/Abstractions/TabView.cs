/*
 * A BoxView used as a tab that keeps its on/off state in a bindable property and stores image
 * filenames for both states. Toggle flips that state and, on iOS only, shows a highlight
 * background while the tab is active.
 */
using Xamarin.Forms;

namespace MusicMaker.Abstractions
{
	public class TabView : BoxView
	{
		public string activeImageFilename;
		public string inactiveImageFilename;

		// define backing store (BindableProperty) for active
		public static readonly BindableProperty ActiveProperty = BindableProperty.Create<TabView, bool> (p => p.active, false, BindingMode.OneWay, null, null, null, null, null);

		/// <summary>
		/// Every tab starts inactive. The filenames are only stored here and are never read inside
		/// this class.
		/// </summary>
		public TabView (string aActiveImageFilename, string aInactiveImageFilename)
		{
			active = false;
			activeImageFilename = aActiveImageFilename;
			inactiveImageFilename = aInactiveImageFilename;
		}

		// wire up backing store for active property
		public bool active {
			set {
				SetValue (ActiveProperty, value);
			}

			get {
				return (bool)GetValue (ActiveProperty);
			}
		}

		/// <summary>
		/// On platforms other than iOS, only the state changes and the background is left
		/// untouched.
		/// </summary>
		public void Toggle() {
			active = !active;
			if (Device.OS == TargetPlatform.iOS) {
				BackgroundColor = active ? Color.FromHex("350E7D") : Color.Transparent;
			}
		}
	}
}
