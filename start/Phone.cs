// The phone's stand-in: the console screen that shows the app's pages and turns commands into taps, touches and lifecycle calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.OS;
using Android.Views;
using MusicMaker;
using MusicMaker.Abstractions;
using MusicMaker.Abstractions.Droid;
using MusicMaker.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Start
{
	/// <summary>
	/// Drives the app through text commands: each command finds something on the visible
	/// Xamarin.Forms page or in its native Android views and acts on it, then the main looper runs
	/// until the screen settles; Start must run once before Execute.
	/// </summary>
	public class Phone
	{
		/// <summary>
		/// Upper bound on how long Settle keeps pumping after its minimum, so an endless animation
		/// or a looper that never idles cannot hold a command for more than about three extra
		/// seconds.
		/// </summary>
		const int SettleMs = 3000;
		public MainActivity Activity { get; private set; }

		public void Start()
		{
			// The main looper is prepared before the application and activity are created;
			// PerformCreate gets null as it has no saved state, and the closing Settle lets the
			// first page lay out before any command runs.
			Looper.PrepareMainLooper();
			// Raises the pool's minimum so several blocking background tasks can run at once
			// without waiting for the pool to grow.
			System.Threading.ThreadPool.SetMinThreads(16, 16);
			Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents"));
			Android.App.Application.Create(typeof(MainActivity).Assembly);
			Activity = new MainActivity();
			Activity.PerformCreate(null);
			Settle();
		}

		/// <summary>
		/// Pixels per Forms unit; Touch.Send and Drag use it to convert between the two.
		/// </summary>
		static float Density { get { return Android.App.Application.Context.Resources.DisplayMetrics.Density; } }

		/// <summary>
		/// Runs the looper for at least minimumMs, then in 20 ms slices while it has work or Forms
		/// reports an animation, for up to SettleMs more. With the default that is 50 ms, then at
		/// most 3000 ms more.
		/// </summary>
		public void Settle(int minimumMs = 50)
		{
			var looper = Looper.MainLooper;
			looper.RunFor(minimumMs);
			var end = DateTime.UtcNow.AddMilliseconds(SettleMs);
			while (DateTime.UtcNow < end && (!looper.IsIdle || Forms.IsAnimating))
			{
				looper.RunOnce(20);
			}
		}

		/// <summary>
		/// Unlike Settle, this runs for a fixed time whether or not anything is pending. For
		/// example, 1.5 gives 1500 ms, and fractions of a millisecond are cut off.
		/// </summary>
		public void Wait(double seconds)
		{
			Looper.MainLooper.RunFor((int)(seconds * 1000));
		}

		/// <summary>
		/// A blank line gives "" without settling. A CommandException becomes its plain message.
		/// Any other exception, including a missing argument, which makes Run index past the end of
		/// the list, is added to MainLooper.Errors and reported as "crash: " plus the exception.
		/// Settle runs in every other case, so the next command sees a settled screen.
		/// </summary>
		public string Execute(string line)
		{
			var words = Split(line);
			if (words.Count == 0)
			{
				return "";
			}
			string result;
			try
			{
				result = Run(words[0], words.Skip(1).ToList());
			}
			catch (CommandException e)
			{
				result = e.Message;
			}
			catch (Exception e)
			{
				Looper.MainLooper.Errors.Add(e);
				result = "crash: " + e;
			}
			Settle();
			return result;
		}

		/// <summary>
		/// Marks expected failures, such as "not found", that Execute reports as plain text rather
		/// than as crashes.
		/// </summary>
		class CommandException : Exception
		{
			public CommandException(string message) : base(message)
			{
			}
		}

		/// <summary>
		/// Quotes group words and are dropped: tap "Play all" 2 gives tap, Play all and 2. "" gives
		/// an empty word, because any is set. A quote inside a word joins it with what follows, so
		/// ab"c d" gives abc d. An unclosed quote runs to the end of the line.
		/// </summary>
		static List<string> Split(string line)
		{
			var words = new List<string>();
			var word = new StringBuilder();
			bool quoted = false, any = false;
			foreach (var c in line)
			{
				if (c == '"')
				{
					quoted = !quoted;
					any = true;
				}
				else if (char.IsWhiteSpace(c) && !quoted)
				{
					if (any)
					{
						words.Add(word.ToString());
					}
					word.Clear();
					any = false;
				}
				else
				{
					word.Append(c);
					any = true;
				}
			}
			if (any)
			{
				words.Add(word.ToString());
			}
			return words;
		}

		/// <summary>
		/// Invariant culture, so "0.5" parses the same whatever the machine's locale.
		/// </summary>
		static double Number(string text)
		{
			return double.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The first argument is always required and is indexed directly. The count for tap is
		/// 1-based and defaults to 1. alert accepts only on the exact word yes. back, sleep and
		/// resume act on whichever activity is in the foreground, not only on MainActivity.
		/// </summary>
		string Run(string command, List<string> args)
		{
			switch (command)
			{
				case "screen":
					return Screen();
				case "tap":
					Tap(args[0], args.Count > 1 ? int.Parse(args[1]) : 1);
					return "";
				case "text":
					Text(args[0], args[1]);
					return "";
				case "press":
					Press(args[0], Number(args[1]));
					return "";
				case "drag":
					Drag(args[0], int.Parse(args[1]));
					return "";
				case "swipe":
					Swipe(int.Parse(args[0]));
					return "";
				case "slide":
					Slide(Number(args[0]));
					return "";
				case "alert":
					Alert(args[0] == "yes");
					return "";
				case "pick":
					Activity.SendActivityResult(Result.Ok, new Android.Content.Intent { Data = Android.Net.Uri.FromFile(new Java.IO.File(args[0])) });
					return "";
				case "back":
					Android.App.Activity.Foreground.OnBackPressed();
					return "";
				case "sleep":
					Android.App.Activity.Foreground.PerformPause();
					return "";
				case "resume":
					Android.App.Activity.Foreground.PerformResume();
					return "";
				case "wait":
					Wait(Number(args[0]));
					return "";
				default:
					return "unknown command " + command;
			}
		}

		/// <summary>
		/// Unwraps a NavigationPage to its current page, so searches start at the page that is
		/// shown rather than at its container.
		/// </summary>
		public static Page VisiblePage
		{
			get
			{
				Page page = Xamarin.Forms.Application.Current.VisiblePage;
				var navigationPage = page as NavigationPage;
				return navigationPage != null ? navigationPage.CurrentPage : page;
			}
		}

		/// <summary>
		/// Pre-order walk of logical children. A hidden VisualElement is yielded itself, but its
		/// descendants are skipped; elements that are not visual are always entered.
		/// </summary>
		public static IEnumerable<Element> Tree(Element root)
		{
			yield return root;
			var view = root as VisualElement;
			if (view != null && !view.IsVisible)
			{
				yield break;
			}
			foreach (var child in root.LogicalChildren)
			{
				foreach (var e in Tree(child))
				{
					yield return e;
				}
			}
		}

		/// <summary>
		/// Same walk over native views: a group whose Visibility is not Visible is yielded but not
		/// entered.
		/// </summary>
		static IEnumerable<Android.Views.View> NativeTree(Android.Views.View root)
		{
			yield return root;
			var group = root as ViewGroup;
			if (group != null && root.Visibility == ViewStates.Visible)
			{
				for (int i = 0; i < group.ChildCount; i++)
				{
					foreach (var v in NativeTree(group.GetChildAt(i)))
					{
						yield return v;
					}
				}
			}
		}

		/// <summary>
		/// Yields the drawable's own name, then the names of its layers depth-first, so nested
		/// LayerDrawables are searched. A null drawable yields nothing.
		/// </summary>
		static IEnumerable<string> DrawableNames(Android.Graphics.Drawables.Drawable d)
		{
			if (d == null)
			{
				yield break;
			}
			if (d.Name != null)
			{
				yield return d.Name;
			}
			var layers = d as Android.Graphics.Drawables.LayerDrawable;
			if (layers != null)
			{
				foreach (var layer in layers.Layers.SelectMany(DrawableNames))
				{
					yield return layer;
				}
			}
		}

		/// <summary>
		/// The text that commands match against and Screen prints. Newlines in a label become
		/// spaces, so a label on two lines matches a one-line command. An empty Entry answers with
		/// its placeholder. Other visual elements fall back to the first drawable name on their
		/// renderer's background. The result is null when there is nothing to name.
		/// </summary>
		public static string Name(Element e)
		{
			var image = e as Image;
			if (image != null)
			{
				return image.Source == null ? null : image.Source.ToString();
			}
			var label = e as Label;
			if (label != null)
			{
				return label.Text == null ? null : label.Text.Replace("\n", " ");
			}
			var entry = e as Entry;
			if (entry != null)
			{
				return string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text;
			}
			var loopView = e as InstrumentLoopView;
			if (loopView != null)
			{
				return loopView.loop.name;
			}
			var view = e as VisualElement;
			var renderer = view == null ? null : Platform.GetRenderer(view);
			return renderer == null ? null : DrawableNames(renderer.View.Background).FirstOrDefault();
		}

		/// <summary>
		/// Opacity 0 counts as not shown even when IsVisible is true. Ancestors are not checked
		/// here; Tree already skips the contents of hidden ones.
		/// </summary>
		static bool Shown(VisualElement view)
		{
			return view.IsVisible && view.Opacity > 0;
		}

		/// <summary>
		/// Adds X and Y up the chain of visual parents and takes off the scroll offset of any
		/// ScrollView parent. Example: a view at X 10 inside a layout at X 20, in a ScrollView at X
		/// 0 scrolled by 15, gives 10 + 20 − 15 + 0 = 15.
		/// </summary>
		public static Point Position(VisualElement view)
		{
			double x = 0, y = 0;
			for (Element e = view; e is VisualElement; e = e.Parent)
			{
				var v = (VisualElement)e;
				x += v.X;
				y += v.Y;
				var scroll = v.Parent as ScrollView;
				if (scroll != null)
				{
					x -= scroll.ScrollX;
					y -= scroll.ScrollY;
				}
			}
			return new Point(x, y);
		}

		/// <summary>
		/// While another activity is in front of MainActivity, that activity's native views are
		/// printed instead of Forms pages. Otherwise the main page is printed, then each modal one
		/// level in, then one line per alert with its non-null buttons joined by "/".
		/// </summary>
		string Screen()
		{
			var text = new StringBuilder();
			var foreground = Android.App.Activity.Foreground;
			if (foreground != null && !(foreground is MainActivity))
			{
				text.AppendLine(foreground.GetType().Name);
				Describe(foreground.ContentView, 1, text);
				return text.ToString().TrimEnd();
			}
			var app = Xamarin.Forms.Application.Current;
			Describe(app.MainPage, 0, text);
			foreach (var modal in app.ModalStack)
			{
				text.AppendLine("modal:");
				Describe(modal, 1, text);
			}
			foreach (var alert in app.Alerts)
			{
				text.AppendLine(string.Format("alert: {0} | {1} [{2}]", alert.Title, alert.Message, string.Join("/", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))));
			}
			return text.ToString().TrimEnd();
		}

		/// <summary>
		/// One line per element, indented two spaces per level, giving the type name, then the
		/// element's name and state tags. Hidden elements are printed with [hidden], but their
		/// children are not. Only the current page of a NavigationPage is entered.
		/// </summary>
		void Describe(Element e, int depth, StringBuilder text)
		{
			var line = new StringBuilder(new string(' ', depth * 2) + e.GetType().Name);
			var view = e as VisualElement;
			var name = Name(e);
			if (name != null)
			{
				line.Append(" " + name);
			}
			var page = e as Page;
			if (page != null && page.BackgroundImage != null)
			{
				line.Append(" bg=" + page.BackgroundImage);
			}
			var slider = e as Slider;
			if (slider != null)
			{
				line.Append(string.Format(CultureInfo.InvariantCulture, " value={0:0.00}", slider.Value));
			}
			var slot = e as InstrumentTrackLoop;
			if (slot != null)
			{
				// Example: index 0 holding a loop named drums with no voice effect, lasting 2.5 s,
				// gives " slot 1 drums 2.50s". A slot is written as this single line, without its
				// children.
				line.Append(" slot " + (slot.index + 1) + (slot.loop == null ? " empty" : " " + slot.loop.name + (slot.loop.voiceEffectId != null ? " " + slot.loop.voiceEffectId : "") + string.Format(CultureInfo.InvariantCulture, " {0:0.00}s", slot.loop.duration)));
				var names = DrawableNames(Platform.GetRenderer(slot.loopView).View.Background).ToList();
				if (names.Count > 0)
				{
					line.Append(" [" + string.Join(" ", names) + "]");
				}
				// The slot's second child is reported as btn_delete_loop whenever it is visible.
				if (slot.Children[1].IsVisible)
				{
					line.Append(" btn_delete_loop");
				}
				if (slot.loopView.BorderColor.Equals(Color.White))
				{
					line.Append(" highlighted");
				}
				text.AppendLine(line.ToString());
				return;
			}
			var videoView = e as MusicMaker.Abstractions.VideoView;
			// Marked as playing only when some player in MediaPlayer.Playing has "Videos/" plus
			// this view's file name as its DataSource.
			if (videoView != null && Android.Media.MediaPlayer.Playing.Any(p => p.DataSource == "Videos/" + videoView.Filename))
			{
				line.Append(" playing Videos/" + videoView.Filename);
			}
			var webView = e as WebView;
			if (webView != null && webView.Source is HtmlWebViewSource)
			{
				// Only the length is printed, to keep the screen dump short.
				line.Append(" html=" + ((HtmlWebViewSource)webView.Source).Html.Length + " chars");
			}
			if (view != null)
			{
				if (!view.IsVisible)
				{
					line.Append(" [hidden]");
				}
				else if (view.Opacity < 1)
				{
					line.Append(string.Format(CultureInfo.InvariantCulture, " [opacity {0:0.##}]", view.Opacity));
				}
				if (!view.IsEnabled)
				{
					line.Append(" [disabled]");
				}
			}
			text.AppendLine(line.ToString());
			if (view != null && !view.IsVisible)
			{
				return;
			}
			var renderer = view == null ? null : Platform.GetRenderer(view);
			var group = renderer == null ? null : renderer.View as ViewGroup;
			// The pager is looked for as the first native child of the renderer's view. Each of
			// its pages is listed from 1, with the names of its visible images, and * marks the
			// current one.
			var pager = group == null || group.ChildCount == 0 ? null : group.GetChildAt(0) as Android.Support.V4.View.ViewPager;
			if (pager != null)
			{
				for (int i = 0; i < pager.ChildCount; i++)
				{
					var names = NativeTree(pager.GetChildAt(i)).OfType<Android.Widget.ImageView>().Where(v => v.Visibility == ViewStates.Visible).SelectMany(v => DrawableNames(v.Drawable));
					text.AppendLine(new string(' ', depth * 2 + 2) + "page " + (i + 1) + " " + string.Join(" ", names) + (i == pager.CurrentItem ? " *" : ""));
				}
			}
			var navigationPage = e as NavigationPage;
			foreach (var child in navigationPage != null ? new Element[] { navigationPage.CurrentPage } : e.LogicalChildren)
			{
				Describe(child, depth + 1, text);
			}
		}

		/// <summary>
		/// Used for activities other than MainActivity. Unlike NativeTree, it enters every child
		/// whatever its visibility.
		/// </summary>
		void Describe(Android.Views.View v, int depth, StringBuilder text)
		{
			var video = v as Android.Widget.VideoView;
			text.AppendLine(new string(' ', depth * 2) + v.GetType().Name + (video != null ? " uri=" + video.VideoUri + (video.IsPlaying ? " playing" : "") : ""));
			var group = v as ViewGroup;
			for (int i = 0; group != null && i < group.ChildCount; i++)
			{
				Describe(group.GetChildAt(i), depth + 1, text);
			}
		}

		/// <summary>
		/// Returns the nth match, counting from 1, among the shown elements of type T. A predicate
		/// replaces the name test entirely. An n of 0, or one past the last match, throws
		/// CommandException.
		/// </summary>
		T Find<T>(string name, int n, Func<T, bool> match = null) where T : Element
		{
			var found = Tree(VisiblePage).OfType<T>().Where(e => Shown((VisualElement)(Element)e) && (match == null ? Name(e) == name : match(e))).ElementAtOrDefault(n - 1);
			if (found == null)
			{
				throw new CommandException("not found: " + name);
			}
			return found;
		}

		/// <summary>
		/// Candidates are gathered in tree order. For each shown view, the view itself comes first
		/// if its name matches, then the visible native ImageViews under its renderer whose
		/// drawables carry the name; n counts across both kinds. A native target gets PerformClick.
		/// A Forms target passes the tap to the nearest ancestor that has tap recognizers. If that
		/// ancestor is disabled, the tap is dropped without an error.
		/// </summary>
		void Tap(string name, int n)
		{
			var views = Tree(VisiblePage).OfType<Xamarin.Forms.View>().Where(v => Shown(v)).ToList();
			var candidates = new List<object>();
			foreach (var view in views)
			{
				if (Name(view) == name)
				{
					candidates.Add(view);
				}
				var renderer = Platform.GetRenderer(view);
				if (renderer != null)
				{
					candidates.AddRange(NativeTree(renderer.View).OfType<Android.Widget.ImageView>().Where(i => i.Visibility == ViewStates.Visible && DrawableNames(i.Drawable).Contains(name)));
				}
			}
			var target = candidates.ElementAtOrDefault(n - 1);
			if (target == null)
			{
				throw new CommandException("not found: " + name);
			}
			var native = target as Android.Views.View;
			if (native != null)
			{
				native.PerformClick();
				return;
			}
			for (Element e = (Element)target; e != null; e = e.Parent)
			{
				var view = e as Xamarin.Forms.View;
				var taps = view == null ? null : view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
				if (taps != null && taps.Count > 0)
				{
					if (view.IsEnabled)
					{
						foreach (var tap in taps)
						{
							tap.SendTapped(view);
						}
					}
					return;
				}
			}
			throw new CommandException("nothing to tap: " + name);
		}

		void Text(string name, string value)
		{
			// Sets Text directly; an Entry that is still empty is found by its placeholder.
			Find<Entry>(name, 1).Text = value;
		}

		void Alert(bool yes)
		{
			var alert = Xamarin.Forms.Application.Current.Alerts.FirstOrDefault();
			if (alert == null)
			{
				throw new CommandException("no alert");
			}
			// An alert with no accept button always gets false, so yes on a one-button alert
			// answers it as cancelled.
			alert.SetResult(yes && alert.Accept != null);
		}

		InstrumentLoopView DrawerLoop(string name)
		{
			// Only enabled loop views placed directly in an InstrumentLoopsLayout qualify.
			return Find<InstrumentLoopView>(name, 1, v => v.loop.name == name && v.IsEnabled && v.Parent is InstrumentLoopsLayout);
		}

		/// <summary>
		/// Holds a finger position in page coordinates, in Forms units. Send converts it to pixels
		/// and shifts it by origin, so the event is relative to the target view. Example: density
		/// 2, X 60 and origin X 50 give 120 − 100 = 20 px inside the view.
		/// </summary>
		class Touch
		{
			readonly Android.Views.View target;
			readonly Point origin;
			public double X, Y;

			public Touch(Android.Views.View aTarget, Point aOrigin, double x, double y)
			{
				target = aTarget;
				origin = aOrigin;
				X = x;
				Y = y;
			}

			public void Send(MotionEventActions action)
			{
				var e = MotionEvent.Obtain(0, 0, action, (float)(X * Density), (float)(Y * Density), 0);
				e.OffsetLocation((float)(-origin.X * Density), (float)(-origin.Y * Density));
				target.DispatchTouchEvent(e);
			}
		}

		/// <summary>
		/// Puts the finger down at the centre of the view, on its native renderer view.
		/// </summary>
		Touch TouchDown(VisualElement view)
		{
			var renderer = Platform.GetRenderer(view);
			var origin = Position(view);
			var touch = new Touch(renderer.View, origin, origin.X + view.Width / 2, origin.Y + view.Height / 2);
			touch.Send(MotionEventActions.Down);
			return touch;
		}

		/// <summary>
		/// The finger stays down while the looper runs for the given seconds, so a press held long
		/// enough can register as a long press.
		/// </summary>
		void Press(string loop, double seconds)
		{
			var touch = TouchDown(DrawerLoop(loop));
			Wait(seconds);
			touch.Send(MotionEventActions.Up);
		}

		/// <summary>
		/// The slot number counts from 1 within the enclosing InstrumentTrackDeck. All events go to
		/// the loop view's native view. The finger first moves up just past the touch slop, so the
		/// gesture counts as a drag. It then moves by the offset between the centre of the loop and
		/// the centre of the slot, and lifts.
		/// </summary>
		void Drag(string loop, int slot)
		{
			var loopView = DrawerLoop(loop);
			InstrumentTrackDeck deck = null;
			for (Element e = loopView; deck == null && e != null; e = e.Parent)
			{
				deck = e as InstrumentTrackDeck;
			}
			var target = (InstrumentTrackLoop)deck.trackLoopsLayout.Children[slot - 1];
			var touch = TouchDown(loopView);
			// Example: a slop of 16 px at density 2 moves the finger 16 / 2 + 1 = 9 units up.
			touch.Y -= ViewConfiguration.Get(Android.App.Application.Context).ScaledTouchSlop / Density + 1;
			touch.Send(MotionEventActions.Move);
			var from = Position(loopView);
			var to = Position(target);
			touch.X += to.X + target.Width / 2 - (from.X + loopView.Width / 2);
			touch.Y += to.Y + target.Height / 2 - (from.Y + loopView.Height / 2);
			touch.Send(MotionEventActions.Move);
			touch.Send(MotionEventActions.Up);
		}

		/// <summary>
		/// Renderer of the first shown element of type T on the visible page.
		/// </summary>
		IVisualElementRenderer RendererOf<T>() where T : VisualElement
		{
			var view = Tree(VisiblePage).OfType<T>().FirstOrDefault(v => Shown(v));
			if (view == null)
			{
				throw new CommandException("not found: " + typeof(T).Name);
			}
			return Platform.GetRenderer(view);
		}

		void Swipe(int page)
		{
			var pager = (Android.Support.V4.View.ViewPager)((ViewGroup)RendererOf<PagedScrollView>().View).GetChildAt(0);
			if (!pager.Enabled)
			{
				throw new CommandException("the pager does not scroll now");
			}
			// The page number counts from 1 and scrolls smoothly.
			pager.SetCurrentItem(page - 1, true);
		}

		/// <summary>
		/// The fraction runs from 0 to 1 across the slider's width. The down event is sent at the
		/// thumb, and Wait lets the looper handle it. Progress and Value are then set directly, so
		/// the result does not depend on the pixel mapping. Example: 0.25 with Max 1000 gives
		/// Progress 250, and with Minimum 0 and Maximum 2 gives Value 0.5.
		/// </summary>
		void Slide(double fraction)
		{
			var renderer = RendererOf<CustomSlider>();
			var slider = (CustomSlider)renderer.Element;
			var seekBar = (Android.Widget.SeekBar)((ViewGroup)renderer.View).GetChildAt(0);
			if (!slider.IsEnabled)
			{
				throw new CommandException("the slider is disabled");
			}
			var origin = Position(slider);
			var touch = new Touch(seekBar, origin, origin.X + slider.Width * slider.Value, origin.Y + slider.Height / 2);
			touch.Send(MotionEventActions.Down);
			Wait(0.1);
			touch.X = origin.X + slider.Width * fraction;
			seekBar.Progress = (int)(fraction * seekBar.Max);
			slider.Value = slider.Minimum + fraction * (slider.Maximum - slider.Minimum);
			touch.Send(MotionEventActions.Move);
			touch.Send(MotionEventActions.Up);
		}
	}
}
