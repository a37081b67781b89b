/*
 * Fetches a remote configuration document and then calls the search and video-data endpoints it
 * lists. Each response is cached in static fields until its expiry tick passes. GetConfig runs
 * first inside both SearchAsync and GetVideoAsync, so the configuration is refreshed whenever it
 * has expired. SendAsync performs every request and turns a non-success status, an exception or an
 * empty JSON body into null. A null result is not kept as a valid cache entry, so the next call
 * tries again.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MusicMaker
{
	public partial class API
	{
		private static readonly HttpClient client = new HttpClient();
		private static ConfigResponse.Config config;
		private static SearchResponse searchResponse;
		private static readonly Dictionary<string, VideoResponse> videoResponses = new Dictionary<string, VideoResponse>();

		/// <summary>
		/// The MUSICMAKER_API_URL environment variable, when set, takes priority over the BASE_URL
		/// constant.
		/// </summary>
		private static string BaseUrl
		{
			get { return Environment.GetEnvironmentVariable("MUSICMAKER_API_URL") ?? BASE_URL; }
		}

		/// <summary>
		/// Expiry values are compared with DateTime.Now ticks, so they must be on that same
		/// local-tick scale. An expiry of 0 always counts as expired.
		/// </summary>
		private static bool IsValid(long aExpiresAt)
		{
			return DateTime.Now.Ticks < aExpiresAt;
		}

		/// <summary>
		/// The callback receives the deserialized object and the expiry read from the response
		/// headers, and returns the object to cache. It runs only on a non-null result, so it may
		/// dereference its argument.
		/// </summary>
		private static async Task<T> SendAsync<T>(HttpRequestMessage aRequest, Func<T, long, T> aSetExpiresAt) where T : class
		{
			try
			{
				using (var response = await client.SendAsync(aRequest))
				{
					if (!response.IsSuccessStatusCode)
					{
						return null;
					}
					var result = JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
					return result == null ? null : aSetExpiresAt(result, GetExpiresAt(response));
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("API request failed: " + e.Message);
				return null;
			}
		}

		public static async Task<ConfigResponse.Config> GetConfig()
		{
			if (config == null || !IsValid(config.expiresAt))
			{
				// The response can parse but still lack a configuration section. The stamp is
				// applied only when that section is present.
				var response = await SendAsync<ConfigResponse>(new HttpRequestMessage(HttpMethod.Get, BaseUrl), (r, expiresAt) => {
					if (r.configuration != null)
					{
						r.configuration.expiresAt = expiresAt;
					}
					return r;
				});
				// A failed request stores null here, so the next GetConfig call fetches again
				// instead of returning a stale value.
				config = response == null ? null : response.configuration;
			}

			return config;
		}

		public static async Task<SearchResponse> SearchAsync()
		{
			if (searchResponse == null || !IsValid(searchResponse.expiresAt))
			{
				var configuration = await GetConfig();
				if (configuration == null)
				{
					return null;
				}

				var request = new HttpRequestMessage(HttpMethod.Post, configuration.endpoints.search);
				request.Content = new StringContent(new SearchRequest().ToJson(), Encoding.UTF8, "application/json");
				// A failed search leaves searchResponse null, which forces a new request on the
				// next call.
				searchResponse = await SendAsync<SearchResponse>(request, (r, expiresAt) => { r.expiresAt = expiresAt; return r; });
			}

			return searchResponse;
		}

		public static async Task<VideoResponse> GetVideoAsync(string aVideoId)
		{
			VideoResponse videoResponse;
			// Entries are cached per video id. A miss or an expired entry triggers a fetch, and
			// GetConfig runs first.
			if (!videoResponses.TryGetValue(aVideoId, out videoResponse) || !IsValid(videoResponse.expiresAt))
			{
				var configuration = await GetConfig();
				if (configuration == null)
				{
					return null;
				}

				// The id is escaped so characters such as '/' or '?' stay inside one path segment.
				var request = new HttpRequestMessage(HttpMethod.Get, configuration.endpoints.videodata + "/" + Uri.EscapeDataString(aVideoId));
				videoResponse = await SendAsync<VideoResponse>(request, (r, expiresAt) => { r.expiresAt = expiresAt; return r; });
				// A failed fetch does not overwrite the stored entry. Null is still returned, and
				// the expired entry causes another attempt next time.
				if (videoResponse != null)
				{
					videoResponses[aVideoId] = videoResponse;
				}
			}

			return videoResponse;
		}
	}
}
