/*
 * Reports the default device locale as the language alone, or as language-country when a country
 * is set, such as "en-US".
 */
using MusicMaker.Abstractions;
using MusicMaker.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(Locale))]

namespace MusicMaker.Droid
{
	public class Locale : ILocale
	{
		public string GetCurrent()
		{
			var locale = Java.Util.Locale.Default;
			return locale.Language + (string.IsNullOrEmpty(locale.Country) ? "" : "-" + locale.Country);
		}
	}
}
