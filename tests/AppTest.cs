/*
 * Base class for end-to-end tests that drive the app on a simulated Phone through text commands.
 * Each test instance gets a fresh temporary home with a Documents folder, points HOME and
 * MUSICMAKER_API_URL at local values and captures Console output, so tests can check saved files
 * and logged lines. Subclasses call Start, then Do, WaitFor and Screen, while Assets, Tone and Wav
 * prepare sound files, and one video service process is shared by the whole run. Test
 * parallelization is turned off because these tests change process-wide environment variables and
 * Console.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Start;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public abstract class AppTest : IDisposable
	{
		/// <summary>
		/// A new GUID per instance keeps files written by one test out of the next one.
		/// </summary>
		protected readonly string home = Path.Combine(Path.GetTempPath(), "musicmaker-test-" + Guid.NewGuid().ToString("N"));
		protected Phone phone;
		readonly StringWriter output = new StringWriter();
		readonly TextWriter console = Console.Out;

		protected AppTest()
		{
			Directory.CreateDirectory(Path.Combine(home, "Documents"));
			Environment.SetEnvironmentVariable("HOME", home);
			// Tests that need the video service replace this with UseVideoService.
			Environment.SetEnvironmentVariable("MUSICMAKER_API_URL", "http://127.0.0.1:9/");
			Console.SetOut(output);
		}

		protected string Documents { get { return Path.Combine(home, "Documents"); } }
		protected string Output { get { return output.ToString(); } }
		/// <summary>
		/// Four levels up from the test build folder reaches the repository root, which is used to
		/// find the stubs and src folders.
		/// </summary>
		protected static string RepoRoot { get { return Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../..")); } }

		/// <summary>
		/// Calling it a second time replaces the Phone, which models an app restart; state survives
		/// only through files under home.
		/// </summary>
		protected void Start()
		{
			phone = new Phone();
			phone.Start();
		}

		/// <summary>
		/// Runs the commands in order and fails on the first result that starts with "not found" or
		/// "crash". It returns the last result, or "" when no commands are given.
		/// </summary>
		protected string Do(params string[] commands)
		{
			string result = "";
			foreach (var command in commands)
			{
				result = phone.Execute(command);
				Assert.False(result.StartsWith("not found") || result.StartsWith("crash"), command + ": " + result);
			}
			return result;
		}

		/// <summary>
		/// Polls at most 50 times, each after a "wait 0.1", which gives about 5 s. The last assert
		/// checks the condition once more.
		/// </summary>
		protected void WaitFor(Func<bool> done)
		{
			for (int i = 0; i < 50 && !done(); i++)
			{
				phone.Execute("wait 0.1");
			}
			Assert.True(done(), "still waiting after 5 s");
		}

		protected void WaitFor(string text)
		{
			WaitFor(() => Screen().Contains(text));
		}

		protected string Screen()
		{
			return phone.Execute("screen");
		}

		/// <summary>
		/// File.Copy throws if a target already exists, so this works once per test instance. Extra
		/// files are written after the copy and overwrite same-named assets. Their folder must
		/// already exist among the copied assets.
		/// </summary>
		protected string Assets(params (string path, byte[] data)[] files)
		{
			var root = Path.Combine(home, "assets");
			foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets"), "*", SearchOption.AllDirectories))
			{
				var target = Path.Combine(root, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "Assets"), file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			foreach (var file in files)
			{
				File.WriteAllBytes(Path.Combine(root, file.path), file.data);
			}
			Environment.SetEnvironmentVariable("MUSICMAKER_ASSETS", root);
			return root;
		}

		/// <summary>
		/// Each 44100 Hz time step fills two adjacent shorts with the same value (i / 2), so 1 s
		/// gives 88200 shorts.
		/// </summary>
		public static short[] Tone(double frequency, double seconds, short amplitude = 8000)
		{
			var samples = new short[(int)(44100 * seconds) * 2];
			for (int i = 0; i < samples.Length; i++)
			{
				samples[i] = (short)(amplitude * Math.Sin(2 * Math.PI * frequency * (i / 2) / 44100));
			}
			return samples;
		}

		/// <summary>
		/// Buffer.BlockCopy writes the shorts in machine byte order, and the header is built for
		/// the data length in bytes.
		/// </summary>
		public static byte[] Wav(short[] samples)
		{
			var data = new byte[samples.Length * 2];
			Buffer.BlockCopy(samples, 0, data, 0, data.Length);
			return MusicMaker.Droid.WAVE.GetHeader(data.Length).Concat(data).ToArray();
		}

		/// <summary>
		/// Assumes a fixed 44-byte header. An odd trailing byte is dropped.
		/// </summary>
		public static short[] ReadWav(string path)
		{
			var bytes = File.ReadAllBytes(path);
			var samples = new short[(bytes.Length - 44) / 2];
			Buffer.BlockCopy(bytes, 44, samples, 0, samples.Length * 2);
			return samples;
		}

		/// <summary>
		/// Binding to port 0 lets the OS pick a free port, and the port is read and released before
		/// returning.
		/// </summary>
		public static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Waits for the service's first stdout line and requires it to start with "listening", so
		/// the port is open when this returns.
		/// </summary>
		public static Process StartVideoService(int port, string killSwitch = null)
		{
			var info = new ProcessStartInfo("dotnet", Path.Combine(RepoRoot, "stubs/VideoService/bin/Debug/net10.0/VideoService.dll") + " " + port) { RedirectStandardOutput = true };
			if (killSwitch != null)
			{
				info.Environment["VIDEOSERVICE_KILLSWITCH"] = killSwitch;
			}
			var process = Process.Start(info);
			Assert.StartsWith("listening", process.StandardOutput.ReadLine());
			return process;
		}

		/// <summary>
		/// Started on first use only, then shared by every test, and killed when the test process
		/// exits.
		/// </summary>
		static readonly Lazy<string> videoService = new Lazy<string>(() =>
		{
			int port = FreePort();
			var process = StartVideoService(port);
			AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Kill();
			return "http://127.0.0.1:" + port + "/";
		});

		protected void UseVideoService()
		{
			Environment.SetEnvironmentVariable("MUSICMAKER_API_URL", videoService.Value);
		}

		/// <summary>
		/// Clearing these variables keeps one test's assets, microphone and speaker settings from
		/// reaching the next test. The phone is sent to sleep before the looper errors are checked,
		/// so errors raised while pausing also fail the test.
		/// </summary>
		public virtual void Dispose()
		{
			Console.SetOut(console);
			foreach (var variable in new[] { "MUSICMAKER_ASSETS", "MUSICMAKER_MIC", "MUSICMAKER_SPEAKER" })
			{
				Environment.SetEnvironmentVariable(variable, null);
			}
			if (phone != null)
			{
				phone.Execute("sleep");
			}
			if (Android.OS.Looper.MainLooper != null)
			{
				Assert.Empty(Android.OS.Looper.MainLooper.Errors);
			}
		}
	}
}
