// Stand-in for Xamarin.Forms (services): Forms.Init, Device, MessagingCenter, DependencyService and animations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static Android.Content.Context Context { get; private set; }
		internal static Size ScreenSize;
		internal static readonly List<Assembly> assemblies = new List<Assembly>();
		public static Action<Page> Shown;
		public static Action<Page> Hidden;
		internal static int pendingAnimations;

		public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
		{
			Context = activity;
			var metrics = activity.Resources.DisplayMetrics;
			ScreenSize = new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
			// Init here also clears MessagingCenter subscriptions, cached dependency instances and
			// running animations, which the Xamarin.Forms Init does not do.
			MessagingCenter.subscriptions.Clear();
			DependencyService.instances.Clear();
			AnimationExtensions.running.Clear();
			assemblies.Clear();
			assemblies.Add(typeof(Forms).Assembly);
			assemblies.Add(activity.GetType().Assembly);
			Xamarin.Forms.Platform.Android.Platform.Init(assemblies);
		}

		public static bool IsAnimating { get { return pendingAnimations > 0; } }
	}

	public static class Device
	{
		public static TargetPlatform OS { get { return TargetPlatform.Android; } }
		/// <summary>
		/// In this stub any code can set Idiom, whereas Xamarin.Forms sets it itself from the
		/// device.
		/// </summary>
		public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

		public static void OnPlatform(Action iOS = null, Action Android = null, Action WinPhone = null, Action Default = null)
		{
			var action = Android ?? Default;
			if (action != null)
			{
				action();
			}
		}

		public static void BeginInvokeOnMainThread(Action action)
		{
			global::Android.OS.Looper.MainLooper.Post(action);
		}

		public static void OpenUri(Uri uri)
		{
			// This only writes the URI to the console, whereas Xamarin.Forms passes it to the
			// system to open.
			Console.WriteLine("open URL " + uri);
		}
	}

	public static class MessagingCenter
	{
		internal static readonly List<Tuple<WeakReference, string, Type, Delegate>> subscriptions = new List<Tuple<WeakReference, string, Type, Delegate>>();

		/// <summary>
		/// The source argument is ignored here, so the callback runs for every sender of the type,
		/// whereas Xamarin.Forms limits it to that source.
		/// </summary>
		public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
		{
			subscriptions.Add(Tuple.Create(new WeakReference(subscriber), message, typeof(TSender), (Delegate)callback));
		}

		public static void Send<TSender>(TSender sender, string message) where TSender : class
		{
			foreach (var s in subscriptions.ToList())
			{
				if (s.Item2 == message && s.Item3 == typeof(TSender) && s.Item1.IsAlive)
				{
					((Action<TSender>)s.Item4)(sender);
				}
			}
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class DependencyAttribute : Attribute
	{
		public Type Implementor { get; private set; }

		public DependencyAttribute(Type implementor)
		{
			Implementor = implementor;
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class ExportRendererAttribute : Attribute
	{
		public Type Handler { get; private set; }
		public Type Target { get; private set; }

		public ExportRendererAttribute(Type handler, Type target)
		{
			Handler = handler;
			Target = target;
		}
	}

	public static class DependencyService
	{
		internal static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

		public static T Get<T>() where T : class
		{
			object instance;
			if (!instances.TryGetValue(typeof(T), out instance))
			{
				var type = Forms.assemblies.SelectMany(a => a.GetCustomAttributes<DependencyAttribute>()).Select(d => d.Implementor).FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
				instance = type == null ? null : Activator.CreateInstance(type);
				instances[typeof(T)] = instance;
			}
			return (T)instance;
		}
	}

	public class Animation
	{
		readonly Action<double> callback;
		readonly double end;

		public Animation(Action<double> callback, double start = 0, double end = 1, Easing easing = null)
		{
			this.callback = callback;
			this.end = end;
		}

		public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
		{
			// The start, easing and rate values are ignored. The callback runs once with the end
			// value, unlike Xamarin.Forms, which steps it through the eased range on each frame.
			callback(end);
			var key = Tuple.Create(owner, name);
			AnimationExtensions.running[key] = finished;
			// The repeat callback is asked only once. If it returns true, the animation never
			// finishes and stays running, whereas Xamarin.Forms replays the animation while repeat
			// returns true.
			if (repeat == null || !repeat())
			{
				ViewExtensions.After(length, () =>
				{
					if (AnimationExtensions.running.Remove(key) && finished != null)
					{
						finished(end, false);
					}
				});
			}
		}
	}

	public static class AnimationExtensions
	{
		internal static readonly Dictionary<Tuple<IAnimatable, string>, Action<double, bool>> running = new Dictionary<Tuple<IAnimatable, string>, Action<double, bool>>();

		public static bool AnimationIsRunning(this IAnimatable self, string handle)
		{
			return running.ContainsKey(Tuple.Create(self, handle));
		}

		public static bool AbortAnimation(this IAnimatable self, string handle)
		{
			var key = Tuple.Create(self, handle);
			Action<double, bool> finished;
			if (!running.TryGetValue(key, out finished))
			{
				return false;
			}
			running.Remove(key);
			if (finished != null)
			{
				finished(1, true);
			}
			return true;
		}
	}

	public static class ViewExtensions
	{
		internal static Task<bool> After(uint length, Action then = null)
		{
			Interlocked.Increment(ref Forms.pendingAnimations);
			var done = new TaskCompletionSource<bool>();
			var timer = new System.Threading.Timer(_ => global::Android.OS.Looper.MainLooper.Post(() =>
			{
				Interlocked.Decrement(ref Forms.pendingAnimations);
				if (then != null)
				{
					then();
				}
				done.SetResult(false);
			}));
			timer.Change(length, Timeout.Infinite);
			return done.Task;
		}

		public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
		{
			// The value jumps straight to its target, and the task ends after the given length in
			// milliseconds, with easing ignored, unlike Xamarin.Forms, which animates over that
			// time. The same holds for ScaleTo, RotateTo and LayoutTo.
			view.Opacity = opacity;
			return After(length);
		}

		public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
		{
			view.Scale = scale;
			return After(length);
		}

		public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
		{
			view.Rotation = rotation;
			return After(length);
		}

		public static Task<bool> LayoutTo(this VisualElement view, Rectangle bounds, uint length = 250, Easing easing = null)
		{
			view.Layout(bounds);
			return After(length);
		}
	}
}
