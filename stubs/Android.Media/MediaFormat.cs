// Stand-in for Android.Media.MediaFormat (Xamarin.Android): a plain key/value description of a codec's format.
using System.Collections.Generic;

namespace Android.Media
{
	public class MediaFormat : Java.Lang.Object
	{
		public const string KeyMime = "mime";
		public const string KeyChannelCount = "channel-count";
		public const string KeySampleRate = "sample-rate";
		public const string KeyBitRate = "bitrate";

		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetString(string name, string value)
		{
			values[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			values[name] = value;
		}

		public string GetString(string name)
		{
			return values.TryGetValue(name, out object value) ? (string)value : null;
		}

		public int GetInteger(string name)
		{
			// A missing key throws KeyNotFoundException here; Android throws NullPointerException.
			return (int)values[name];
		}
	}
}
