// Stand-in for the Flurry analytics service (Flurry.Analytics): prints each event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Flurry.Analytics
{
	public static class FlurryAgent
	{
		public static void SetVersionName(string versionName)
		{
		}

		public static void Init(Android.Content.Context context, string apiKey)
		{
		}

		public static void LogEvent(string eventId, bool timed)
		{
			// Events are printed to the console, not sent anywhere.
			Console.WriteLine("analytics " + eventId + (timed ? " (timed)" : ""));
		}

		public static void LogEvent(string eventId, IDictionary<string, string> parameters, bool timed)
		{
			Console.WriteLine("analytics " + eventId + " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)) + (timed ? " (timed)" : ""));
		}

		public static void EndTimedEvent(string eventId)
		{
			Console.WriteLine("analytics end " + eventId);
		}
	}
}
