// Stand-in for Android.OS and Java.Lang: the main looper (one main thread with a SynchronizationContext), Bundle, Build, Process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
	/// <summary>
	/// Imitates Android's main looper, Bundle, Build, Process and some Java types so that code
	/// written for Android can run on a desktop runtime. Unlike Android, queued actions run only
	/// while RunOnce or RunFor is being called, and an action that throws is added to Errors
	/// instead of ending the process.
	/// </summary>
	public sealed class Looper
	{
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		public readonly List<Exception> Errors = new List<Exception>();
		Thread thread;

		public static Looper MainLooper { get; private set; }

		public static void PrepareMainLooper()
		{
			MainLooper = new Looper { thread = Thread.CurrentThread };
			SynchronizationContext.SetSynchronizationContext(new LooperContext(MainLooper));
		}

		public bool IsCurrentThread { get { return Thread.CurrentThread == thread; } }
		public bool IsIdle { get { return queue.Count == 0; } }

		public void Post(Action action)
		{
			queue.Add(action);
		}

		public bool RunOnce(int timeoutMs)
		{
			Action action;
			if (!queue.TryTake(out action, timeoutMs))
			{
				return false;
			}
			try
			{
				action();
			}
			catch (Exception e)
			{
				Errors.Add(e);
				Console.Error.WriteLine("crash: " + e);
			}
			return true;
		}

		public void RunFor(int ms)
		{
			var end = DateTime.UtcNow.AddMilliseconds(ms);
			for (var left = ms; left > 0; left = (int)(end - DateTime.UtcNow).TotalMilliseconds)
			{
				RunOnce(left);
			}
		}

		class LooperContext : SynchronizationContext
		{
			readonly Looper looper;

			public LooperContext(Looper aLooper)
			{
				looper = aLooper;
			}

			public override void Post(SendOrPostCallback d, object state)
			{
				looper.Post(() => d(state));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				if (looper.IsCurrentThread)
				{
					d(state);
					return;
				}
				var done = new ManualResetEventSlim();
				looper.Post(() => { try { d(state); } finally { done.Set(); } });
				done.Wait();
			}

			public override SynchronizationContext CreateCopy()
			{
				return this;
			}
		}
	}

	public class Bundle : Java.Lang.Object
	{
	}

	public enum BuildVersionCodes
	{
		JellyBean = 16,
		Kitkat = 19,
		Lollipop = 21,
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Always reports Lollipop here, whereas Android reports the API level of the device it
			/// runs on.
			/// </summary>
			public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.Lollipop; } }
		}
	}

	public static class Process
	{
		public static Action<int> Killed = pid => Environment.Exit(0);

		public static int MyPid()
		{
			return Environment.ProcessId;
		}

		public static void KillProcess(int pid)
		{
			Console.WriteLine("process killed");
			Killed(pid);
		}
	}
}

namespace Java.Lang
{
	public class Object : IDisposable
	{
		/// <summary>
		/// Does nothing here, whereas Java.Lang.Object releases its Java peer when disposed.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class Exception : System.Exception
	{
		public Exception(string message = null) : base(message)
		{
		}

		public void PrintStackTrace()
		{
			Console.Error.WriteLine(this);
		}
	}

	public class IllegalArgumentException : Exception
	{
		public IllegalArgumentException(string message = null) : base(message)
		{
		}
	}

	public class IllegalStateException : Exception
	{
		public IllegalStateException(string message = null) : base(message)
		{
		}
	}

	public static class JavaSystem
	{
		public static void LoadLibrary(string libname)
		{
		}
	}
}

namespace Java.IO
{
	public class IOException : Java.Lang.Exception
	{
		public IOException(string message = null) : base(message)
		{
		}
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message = null) : base(message)
		{
		}
	}

	public class File : Java.Lang.Object
	{
		public string AbsolutePath { get; private set; }
		public string Path { get { return AbsolutePath; } }
		public string Name { get { return System.IO.Path.GetFileName(AbsolutePath); } }

		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
		}

		public File(File parent, string name) : this(System.IO.Path.Combine(parent.AbsolutePath, name))
		{
		}

		public bool Exists()
		{
			return System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
		}

		/// <summary>
		/// Removes only files here and returns false for a directory, whereas java.io.File.delete
		/// also removes an empty directory.
		/// </summary>
		public bool Delete()
		{
			if (!System.IO.File.Exists(AbsolutePath))
			{
				return false;
			}
			System.IO.File.Delete(AbsolutePath);
			return true;
		}

		public override string ToString()
		{
			return AbsolutePath;
		}
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		static bool updated;

		public static void UpdateIdValues()
		{
			if (updated || Android.App.Application.Context == null)
			{
				return;
			}
			updated = true;
			var resource = Android.App.Application.Context.Resources.resourceType;
			resource.GetMethod("UpdateIdValues").Invoke(null, null);
		}
	}
}

namespace Java.Util
{
	public class Locale : Java.Lang.Object
	{
		public string Language { get; private set; }
		public string Country { get; private set; }

		public static Locale Default
		{
			get
			{
				var culture = System.Globalization.CultureInfo.CurrentUICulture;
				if (string.IsNullOrEmpty(culture.Name))
				{
					return new Locale { Language = "en", Country = "US" };
				}
				var parts = culture.Name.Split('-');
				return new Locale { Language = parts[0], Country = parts.Length > 1 ? parts[parts.Length - 1] : "" };
			}
		}
	}
}
