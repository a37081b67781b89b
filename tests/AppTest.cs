using System;
using System.IO;
using Start;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public abstract class AppTest : IDisposable
	{
		protected readonly string home = Path.Combine(Path.GetTempPath(), "musicmaker-test-" + Guid.NewGuid().ToString("N"));
		protected Phone phone;
		readonly StringWriter output = new StringWriter();
		readonly TextWriter console = Console.Out;

		protected AppTest()
		{
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("HOME", home);
			Environment.SetEnvironmentVariable("MUSICMAKER_API_URL", "http://127.0.0.1:9/");
			Console.SetOut(output);
		}

		protected string Documents { get { return Path.Combine(home, "Documents"); } }
		protected string Output { get { return output.ToString(); } }

		protected void Start()
		{
			phone = new Phone();
			phone.Start();
		}

		protected string Do(params string[] commands)
		{
			string result = "";
			foreach (var command in commands)
			{
				result = phone.Execute(command);
				Assert.DoesNotContain("not found", result);
			}
			return result;
		}

		protected string Screen()
		{
			return phone.Execute("screen");
		}

		public virtual void Dispose()
		{
			Console.SetOut(console);
			foreach (var variable in new[] { "MUSICMAKER_ASSETS", "MUSICMAKER_MIC", "MUSICMAKER_SPEAKER" })
			{
				Environment.SetEnvironmentVariable(variable, null);
			}
			Assert.Empty(Android.OS.Looper.MainLooper.Errors);
		}
	}
}
