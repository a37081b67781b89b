// Stand-in for the vendor video/config web service at API.BASE_URL: serves config, search and video formats from catalogue.json.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MusicMaker.VideoService
{
	public static class Program
	{
		private static JObject catalogue;
		private static string baseUrl;
		private static int maxAge;

		public static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port) || port < 1 || port > 65535)
			{
				Console.Error.WriteLine("usage: VideoService PORT");
				return 2;
			}
			catalogue = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json")));
			maxAge = (int)catalogue["maxAge"];
			baseUrl = "http://127.0.0.1:" + port + "/";

			var config = (JObject)catalogue["configuration"];
			var endpoints = (JObject)config["endpoints"];
			foreach (var endpoint in endpoints.Properties().ToList())
			{
				endpoint.Value = baseUrl + (string)endpoint.Value;
			}
			var killSwitch = Environment.GetEnvironmentVariable("VIDEOSERVICE_KILLSWITCH");
			if (killSwitch != null)
			{
				config["killswitch"] = killSwitch;
			}

			var listener = new HttpListener();
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				listener.Stop();
			};
			Console.WriteLine("listening on " + baseUrl);
			Console.Out.Flush();

			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					break;
				}
				Task.Run(() => Handle(context));
			}
			listener.Close();
			return 0;
		}

		private static void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var segments = request.Url.AbsolutePath.Trim('/').Split('/');
			int status;
			JToken body;
			try
			{
				if (segments[0] == "search")
				{
					status = Search(request, out body);
				}
				else if ((segments[0] == "videodata" || segments[0] == "videourls") && segments.Length == 2)
				{
					status = Video(Uri.UnescapeDataString(segments[1]), out body);
				}
				else
				{
					status = 200;
					body = new JObject(new JProperty("configuration", catalogue["configuration"]));
				}
			}
			catch (Exception e)
			{
				status = Error(500, e.Message, out body);
			}

			Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
			var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
			var response = context.Response;
			response.StatusCode = status;
			response.ContentType = "application/json";
			response.Headers["Cache-Control"] = "max-age=" + maxAge;
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		private static int Search(HttpListenerRequest request, out JToken body)
		{
			JObject query;
			int rowLimit;
			try
			{
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					query = JObject.Parse(reader.ReadToEnd());
				}
				rowLimit = query["RowLimit"] == null ? 100 : (int)query["RowLimit"];
			}
			catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException || e is OverflowException)
			{
				return Error(400, "invalid search request: " + e.Message, out body);
			}

			var videos = (JArray)catalogue["videos"];
			var items = videos.Take(Math.Max(rowLimit, 0)).Select(video =>
			{
				var item = (JObject)video.DeepClone();
				item.Remove("Formats");
				item["Category"] = new JArray(video["Category"]);
				return item;
			}).ToList();
			body = new JObject(new JProperty("PrimaryResults", new JObject(
				new JProperty("RowCount", items.Count),
				new JProperty("TotalRows", videos.Count),
				new JProperty("TotalRowsIncludingDuplicates", videos.Count),
				new JProperty("QueryId", Guid.NewGuid().ToString()),
				new JProperty("QueryRuleId", Guid.Empty.ToString()),
				new JProperty("Items", new JArray(items)))));
			return 200;
		}

		private static int Video(string id, out JToken body)
		{
			var video = catalogue["videos"].FirstOrDefault(v => (string)v["Id"] == id);
			if (video == null)
			{
				return Error(404, "unknown video id: " + id, out body);
			}
			body = new JObject(
				new JProperty("Video", new JObject(new JProperty("Id", video["Id"]), new JProperty("Title", video["Title"]))),
				new JProperty("VideoFormats", video["Formats"]));
			return 200;
		}

		private static int Error(int status, string message, out JToken body)
		{
			body = new JObject(new JProperty("error", message));
			return status;
		}
	}
}
