/*
 * Looks up localized strings in the app's embedded resource table, using the culture name supplied
 * by the platform's ILocale service.
 */
using System;
using System.Reflection;
using MusicMaker.Abstractions;
using Xamarin.Forms;

namespace MusicMaker
{
	public class L10n
	{
		public static String Locale(){
			return  DependencyService.Get <ILocale> ().GetCurrent ();
		}

		/// <summary>
		/// Each call asks the platform for the locale again and builds a new ResourceManager, so
		/// nothing is cached between lookups.
		/// </summary>
		public static string Localize (string key)
		{
			var locale = Locale ();
			var ci = new System.Globalization.CultureInfo(locale);
			var assembly = typeof(L10n).GetTypeInfo().Assembly;
			const string appResourcesPath = "MusicMaker.AppResources";
			var res = new System.Resources.ResourceManager(appResourcesPath, assembly);
			var translation = res.GetString(key, ci);
			return translation;
		}
	}
}
