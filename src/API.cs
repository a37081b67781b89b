/*
 * Describes the JSON shapes exchanged with a remote video service, plus a few static helpers. A
 * search request is serialized with Json.NET, and the config, video and search responses are
 * deserialized into nested classes whose field names follow the payload's keys. CheckKillSwitch
 * and GetKillSwitchMessage each await GetConfig and read fields from the config it returns.
 * GetExpiresAt turns a response's Cache-Control max-age, or a one-day default, into a long tick
 * value, the same type as the expiresAt fields on the response classes.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;

namespace MusicMaker
{
	public partial class API
	{
		public const string BASE_URL = "http://video-service.example/go/207/android?format=json";

		public class SearchRequest
		{
			public string HiddenConstraints = "LegoChannel:\"Friends Music Maker App\" LegoCatalogType:\"LegoVideo\"";

			public int RowLimit = 100;

			public string[] SelectProperties =
			{
				"LegoId",
				"LegoDescription",
				"LegoTitle",
				"LegoImageLarge",
				"LegoIdThumbnailUrl",
				"LegoCategory"
			};

			/// <summary>
			/// Json.NET writes the public fields under their own names, e.g.
			/// {"HiddenConstraints":...,"RowLimit":100,"SelectProperties":[...]}.
			/// </summary>
			public string ToJson()
			{
				return JsonConvert.SerializeObject(this);
			}		
		}

		public class ConfigResponse
		{
			public Config configuration;

			public class Config
			{
				[JsonProperty("@name")]
				public string name;

				public string experience;
				public string minimumversion;
				public string killswitch;
				public Common commonconfigurations;
				public Custom customvalues;
				public EndPoints endpoints;

				/// <summary>
				/// No attribute maps this field, so Json.NET fills it only when the JSON carries a
				/// matching expiresAt key; otherwise it stays 0.
				/// </summary>
				public long expiresAt;

				public class Common
				{
					public AppDialogue appdialogue;
					public PrivacyPolicy privacypolicy;

					public class AppDialogue
					{
						public Custom customvalues;

						public class Custom
						{
							public string killswitchtext;
							public string minimumversiontext;
							public string ok;
							public string warning;
						}
					}

					public class PrivacyPolicy
					{
						public EndPoints endpoints;

						public class EndPoints
						{
							public string cookiepolicy;
							public string privacypolicy;
						}
					}
				}

				public class Custom
				{
					public string apikey;
				}

				public class EndPoints
				{
					public string search;
					public string videodata;
					public string videourls;
				}
			}
		}

		public class VideoResponse
		{
			[JsonProperty("Video")]
			public VideoData Data;

			[JsonProperty("VideoFormats")]
			public VideoFormat[] Formats;

			/// <summary>
			/// Yields the first entry whose Format is "Mp4" and Quality is "Medium", or null when
			/// none matches.
			/// </summary>
			public string Url { get { return GetUrl("Mp4", "Medium"); } }

			public class VideoData
			{
			}

			public class VideoFormat
			{
				public string Url;
				public string Quality;
				public string Format;
			}

			/// <summary>
			/// Linear scan with ordinal, case-sensitive string equality, so "mp4" does not match
			/// "Mp4". On duplicate entries the first one wins.
			/// </summary>
			public string GetUrl(string format, string quality)
			{
				foreach (var item in Formats)
				{
					if (item.Format == format && item.Quality == quality)
					{
						return item.Url;
					}
				}

				return null;
			}

			public long expiresAt;
		}

		public class SearchResponse
		{
			public Results PrimaryResults;

			public class Results
			{
				public int RowCount;
				public int TotalRows;
				public int TotalRowsIncludingDuplicates;
				public string QueryId;
				public string QueryRuleId;
				public Item[] Items;

				public class Item
				{
					public string Id;

					[JsonProperty("Category")]
					public string[] Categories;

					public string IdThumbnailUrl;
					public string ImageLarge;
					public string Title;
					public string Description;

					/// <summary>
					/// Only the first category counts, e.g. ["Music","Pop"] gives "Music"; a null
					/// or empty array gives string.Empty rather than null.
					/// </summary>
					public string GetCategory()
					{
						return (Categories != null && Categories.Length > 0) ? Categories[0] : string.Empty;
					}
				}
			}

			/// <summary>
			/// Shortcut straight into PrimaryResults, so callers need not step through the Results
			/// wrapper.
			/// </summary>
			public Results.Item[] Items { get { return PrimaryResults.Items; } }

			public long expiresAt;
		}

		public static async Task<bool> CheckKillSwitch()
		{			
			var config = await GetConfig();

			// Only the exact string "1" reports true; "true", "0", an empty string or null all
			// give false.
			return (config.killswitch == "1");
		}

		public static async Task<string> GetKillSwitchMessage()
		{
			var config = await GetConfig();

			return config.commonconfigurations.appdialogue.customvalues.killswitchtext;
		}

		/// <summary>
		/// Gets expiration timestamp from response based on either (1) "Cache-Control: max-age" header, or (2) default of one day.
		/// </summary>
		/// <returns>Expected expiration timestamp in ticks.</returns>
		/// <param name="response">The server response.</param>
		private static long GetExpiresAt (HttpResponseMessage response)
		{
			// For example, max-age of 3600 seconds gives the current local time plus one hour in
			// ticks. A Cache-Control header without max-age falls through to the one-day default.
			if (response.Headers.CacheControl != null)
			{
				var maxAge = response.Headers.CacheControl.MaxAge;

				if (maxAge.HasValue)
				{
					return DateTime.Now.Add(maxAge.Value).Ticks;
				}
			}

			return DateTime.Now.AddDays(1).Ticks;
		}
	}
}
