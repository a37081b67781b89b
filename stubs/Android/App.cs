// Stand-in for Android.App: the Application object and activities with their lifecycle, started in this process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
	}
}

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1,
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
	}

	public class Application : Android.Content.Context
	{
		Android.Content.Res.Resources resources;
		Android.Content.Res.AssetManager assets;
		Android.Content.PM.PackageManager packageManager;
		ContentResolver contentResolver;

		public static Android.Content.Context Context { get; private set; }

		public Application()
		{
		}

		public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
		{
		}

		public override Android.Content.Res.Resources Resources { get { return resources; } }
		public override Android.Content.Res.AssetManager Assets { get { return assets; } }
		public override Android.Content.Context ApplicationContext { get { return this; } }
		public override string PackageName { get { return packageManager.PackageName; } }
		public override Android.Content.PM.PackageManager PackageManager { get { return packageManager; } }
		public override ContentResolver ContentResolver { get { return contentResolver; } }

		public virtual void OnCreate()
		{
		}

		public static Application Create(Assembly appAssembly)
		{
			var type = appAssembly.GetTypes().First(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
			var app = (Application)Activator.CreateInstance(type, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			app.resources = new Android.Content.Res.Resources(appAssembly.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Drawable") != null));
			app.assets = new Android.Content.Res.AssetManager();
			app.packageManager = new Android.Content.PM.PackageManager();
			app.contentResolver = new ContentResolver();
			Activity.running.Clear();
			Context = app;
			app.OnCreate();
			return app;
		}
	}

	public class Activity : Android.Content.Context
	{
		internal static readonly List<Activity> running = new List<Activity>();
		Android.Views.View contentView;
		int pendingRequestCode = -1;

		public static IReadOnlyList<Activity> Running { get { return running; } }
		public static Activity Foreground { get { return running.LastOrDefault(); } }

		public Intent Intent { get; set; }
		public Android.Views.Window Window { get; } = new Android.Views.Window();
		public bool IsFinishing { get; private set; }
		public Android.Views.View ContentView { get { return contentView; } }
		public int PendingRequestCode { get { return pendingRequestCode; } }

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public void PerformCreate(Bundle savedInstanceState)
		{
			running.Add(this);
			OnCreate(savedInstanceState);
			OnStart();
			OnResume();
		}

		public void PerformPause()
		{
			OnPause();
		}

		public void PerformResume()
		{
			OnResume();
		}

		public void SendActivityResult(Result resultCode, Intent data)
		{
			int requestCode = pendingRequestCode;
			pendingRequestCode = -1;
			OnActivityResult(requestCode, resultCode, data);
		}

		public void SetContentView(int layoutResID)
		{
			contentView = Android.Views.LayoutInflater.From(this).Inflate(layoutResID, null);
		}

		public T FindViewById<T>(int id) where T : Android.Views.View
		{
			return contentView == null ? null : contentView.FindViewById<T>(id);
		}

		public void RunOnUiThread(Action action)
		{
			// This always posts to the main looper, even when called on the UI thread, where
			// Android runs the action at once.
			Looper.MainLooper.Post(action);
		}

		public override void StartActivity(Intent intent)
		{
			Launch(intent, this, -1);
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			Launch(intent, this, requestCode);
		}

		internal static void Launch(Intent intent, Activity caller, int requestCode)
		{
			Console.WriteLine("activity " + intent);
			// An intent without a component starts nothing here and only records the request code
			// on the caller; Android would resolve it to a matching activity.
			if (intent.Component == null)
			{
				if (caller != null)
				{
					caller.pendingRequestCode = requestCode;
				}
				return;
			}
			var current = Foreground;
			if (current != null)
			{
				// The covered activity is only paused, never stopped, unlike Android, and the new
				// one is created, started and resumed synchronously.
				current.PerformPause();
			}
			var activity = (Activity)Activator.CreateInstance(intent.Component);
			activity.Intent = intent;
			activity.PerformCreate(null);
		}

		public void Finish()
		{
			Looper.MainLooper.Post(() =>
			{
				if (IsFinishing)
				{
					return;
				}
				IsFinishing = true;
				bool wasForeground = Foreground == this;
				if (wasForeground)
				{
					OnPause();
				}
				OnStop();
				OnDestroy();
				running.Remove(this);
				Console.WriteLine("activity finished " + GetType().Name);
				if (wasForeground && Foreground != null)
				{
					Foreground.PerformResume();
				}
			});
		}
	}
}
