using System.Net.Http;
using System.Net.Http.Headers;

namespace MusicMaker
{
	public class Util
	{
		/// <summary>
		/// Is the network connection available.
		/// </summary>
		/// <returns><c>true</c>, if a network connection is available, <c>false</c> otherwise.</returns>
		public static bool IsNetworkConnectionAvailable(){
			// Reflects only the platform's network state, not whether any particular server
			// answers.
			if (XLabs.Platform.Services.Reachability.IsNetworkAvailable() == false)
				return false;
			return true;
		}
	}
}
