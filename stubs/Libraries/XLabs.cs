// Stand-in for XLabs: the Forms application activity, ExtendedEntry and Reachability (from the machine's network state).
using System.Linq;
using System.Net.NetworkInformation;
using Xamarin.Forms;

namespace XLabs.Forms
{
	public class XFormsApplicationDroid : Xamarin.Forms.Platform.Android.FormsApplicationActivity
	{
	}
}

namespace XLabs.Forms.Controls
{
	public class ExtendedEntry : Entry
	{
		/// <summary>
		/// Plain auto-properties in this stub, unlike XLabs, where these are bindable properties.
		/// </summary>
		public bool HasBorder { get; set; } = true;
		public TextAlignment XAlign { get; set; }
		public Color PlaceholderTextColor { get; set; }
	}
}

namespace XLabs.Platform.Services
{
	public static class Reachability
	{
		public static bool IsNetworkAvailable()
		{
			return NetworkInterface.GetIsNetworkAvailable() && NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
		}
	}
}
