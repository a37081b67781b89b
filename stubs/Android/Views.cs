// Stand-in for Android.Views, Android.Widget, Android.Webkit and Android.Graphics.Drawables: native views that keep their state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.OS;

namespace Android.Views
{
	[Flags]
	public enum WindowManagerFlags
	{
		ForceNotFullscreen = 2048,
		Fullscreen = 1024,
	}

	public class Window
	{
		public WindowManagerFlags Flags { get; private set; }

		public void AddFlags(WindowManagerFlags flags)
		{
			Flags |= flags;
		}

		public void ClearFlags(WindowManagerFlags flags)
		{
			Flags &= ~flags;
		}
	}

	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		Top = 48,
		Bottom = 80,
		Left = 3,
		Right = 5,
		Center = 17,
		TopLeft = Top | Left,
		BottomRight = Bottom | Right,
		BottomLeft = Bottom | Left,
	}

	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
	}

	public class MotionEvent : Java.Lang.Object
	{
		public MotionEventActions ActionMasked { get; private set; }
		public MotionEventActions Action { get { return ActionMasked; } }
		public float RawX { get; private set; }
		public float RawY { get; private set; }
		public float X { get; private set; }
		public float Y { get; private set; }

		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
		{
			return new MotionEvent { ActionMasked = action, RawX = x, RawY = y, X = x, Y = y };
		}

		public void OffsetLocation(float deltaX, float deltaY)
		{
			X += deltaX;
			Y += deltaY;
		}

		public float GetX(int pointerIndex)
		{
			// pointerIndex is ignored, because every event here has one pointer.
			return X;
		}

		public float GetY(int pointerIndex)
		{
			return Y;
		}
	}

	public class ViewConfiguration
	{
		public int ScaledTouchSlop { get; private set; }

		public static ViewConfiguration Get(Context context)
		{
			return new ViewConfiguration { ScaledTouchSlop = (int)(8 * context.Resources.DisplayMetrics.Density) };
		}
	}

	public class View : Java.Lang.Object
	{
		public interface IOnTouchListener
		{
			bool OnTouch(View v, MotionEvent e);
		}

		IOnTouchListener touchListener;

		public View(Context context)
		{
			Context = context;
		}

		public Context Context { get; private set; }
		public Android.Content.Res.Resources Resources { get { return Context.Resources; } }
		public int Id { get; set; }
		public bool Enabled { get; set; } = true;
		public ViewStates Visibility { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public int Width { get; set; }
		public int Height { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewGroup Parent { get; internal set; }
		public Android.Graphics.Drawables.Drawable Background { get; private set; }

		public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d)
		{
			Background = d;
		}

		public event EventHandler Click;

		public bool PerformClick()
		{
			if (Click == null)
			{
				return false;
			}
			Click(this, EventArgs.Empty);
			return true;
		}

		public void SetOnTouchListener(IOnTouchListener l)
		{
			touchListener = l;
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			// This never performs a click or consumes the event, even for a view with a Click
			// handler, unlike Android's clickable views.
			return false;
		}

		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (touchListener != null && Enabled && touchListener.OnTouch(this, e))
			{
				return true;
			}
			return OnTouchEvent(e);
		}

		public bool Post(Action action)
		{
			Looper.MainLooper.Post(action);
			return true;
		}

		public virtual T FindViewById<T>(int id) where T : View
		{
			return Id == id ? this as T : null;
		}
	}

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public bool MotionEventSplittingEnabled { get; set; } = true;
		public bool DisallowIntercept { get; private set; }
		public int ChildCount { get { return children.Count; } }

		public View GetChildAt(int index)
		{
			return children[index];
		}

		public virtual void AddView(View child)
		{
			// A child that already has a parent is added again, without the IllegalStateException
			// Android throws.
			children.Add(child);
			child.Parent = this;
		}

		public virtual void RemoveView(View child)
		{
			children.Remove(child);
			child.Parent = null;
		}

		public void RemoveAllViews()
		{
			foreach (var child in children.ToList())
			{
				RemoveView(child);
			}
		}

		public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
		{
			DisallowIntercept = disallowIntercept;
		}

		/// <summary>
		/// Touch events are not routed to children here, because DispatchTouchEvent is View's, so
		/// OnInterceptTouchEvent and DisallowIntercept are never consulted, unlike Android.
		/// </summary>
		public virtual bool OnInterceptTouchEvent(MotionEvent ev)
		{
			return false;
		}

		public override T FindViewById<T>(int id)
		{
			return base.FindViewById<T>(id) ?? children.Select(c => c.FindViewById<T>(id)).FirstOrDefault(v => v != null);
		}
	}

	public interface ISurfaceHolder
	{
		void AddCallback(ISurfaceHolderCallback callback);
	}

	public interface ISurfaceHolderCallback
	{
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}

	public class SurfaceView : View
	{
		class SurfaceHolder : ISurfaceHolder
		{
			internal readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback>();

			public void AddCallback(ISurfaceHolderCallback callback)
			{
				callbacks.Add(callback);
				// Each added callback gets SurfaceCreated on the next looper turn and never gets
				// SurfaceChanged.
				Looper.MainLooper.Post(() => callback.SurfaceCreated(this));
			}
		}

		readonly SurfaceHolder holder = new SurfaceHolder();

		public SurfaceView(Context context) : base(context)
		{
		}

		public ISurfaceHolder Holder { get { return holder; } }

		public void Destroy()
		{
			foreach (var callback in holder.callbacks.ToList())
			{
				callback.SurfaceDestroyed(holder);
			}
		}
	}

	public class LayoutInflater
	{
		readonly Context context;

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}

		LayoutInflater(Context aContext)
		{
			context = aContext;
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot = true)
		{
			var view = Create(XDocument.Load(context.Resources.LayoutPath(resource)).Root);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
			}
			return view;
		}

		View Create(XElement element)
		{
			XNamespace android = "http://schemas.android.com/apk/res/android";
			// Only Android.Widget and Android.Views classes named by the bare tag are found; any
			// other tag, such as a qualified custom view, makes First throw.
			var type = typeof(View).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views"));
			var view = (View)Activator.CreateInstance(type, context);
			// Only id, src and text are read; every other attribute, including layout and style
			// ones, is ignored.
			var id = (string)element.Attribute(android + "id");
			if (id != null)
			{
				view.Id = context.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", null);
			}
			var src = (string)element.Attribute(android + "src");
			if (src != null)
			{
				((Android.Widget.ImageView)view).SetImageResource(context.Resources.GetIdentifier(src.Substring(src.IndexOf('/') + 1), "drawable", null));
			}
			var text = (string)element.Attribute(android + "text");
			if (text != null)
			{
				((Android.Widget.TextView)view).Text = text;
			}
			foreach (var child in element.Elements())
			{
				((ViewGroup)view).AddView(Create(child));
			}
			return view;
		}
	}
}

namespace Android.Widget
{
	using Android.Views;

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}
	}

	public class TextView : View
	{
		public TextView(Context context) : base(context)
		{
		}

		public string Text { get; set; }
		public Android.Graphics.Typeface Typeface { get; set; }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public Android.Graphics.Drawables.Drawable Drawable { get; private set; }

		public void SetImageResource(int resId)
		{
			Drawable = Resources.GetDrawable(resId);
		}

		public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable)
		{
			Drawable = drawable;
		}

		public void SetImageURI(Android.Net.Uri uri)
		{
			Drawable = new Android.Graphics.Drawables.BitmapDrawable { Name = uri.Path };
		}
	}

	public class SeekBar : View
	{
		public SeekBar(Context context) : base(context)
		{
		}

		public int Max { get; set; } = 1000;
		public int Progress { get; set; }
	}

	public class MediaController : FrameLayout
	{
		public MediaController(Context context) : base(context)
		{
		}
	}

	public class VideoView : SurfaceView
	{
		public VideoView(Context context) : base(context)
		{
		}

		public Android.Net.Uri VideoUri { get; private set; }
		public bool IsPlaying { get; private set; }

		public void SetVideoURI(Android.Net.Uri uri)
		{
			VideoUri = uri;
		}

		public void SetMediaController(MediaController controller)
		{
		}

		public void Start()
		{
			// This only records the state and prints the URI; nothing is decoded or played, and
			// SetMediaController is ignored.
			IsPlaying = true;
			Console.WriteLine("video play " + VideoUri);
		}

		public void StopPlayback()
		{
			IsPlaying = false;
		}
	}
}

namespace Android.Webkit
{
	public class WebChromeClient : Java.Lang.Object
	{
	}

	public class WebSettings
	{
		public bool JavaScriptEnabled { get; set; }
	}

	public class WebView : Android.Views.View
	{
		public WebView(Context context) : base(context)
		{
		}

		public WebSettings Settings { get; } = new WebSettings();
		public WebChromeClient ChromeClient { get; private set; }
		public string Data { get; private set; }
		public int InitialScale { get; private set; }

		public void SetWebChromeClient(WebChromeClient client)
		{
			ChromeClient = client;
		}

		public void SetInitialScale(int scaleInPercent)
		{
			InitialScale = scaleInPercent;
		}

		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			// Only the data is kept; the base URL, MIME type, encoding and history URL are
			// ignored.
			Data = data;
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public string Name { get; internal set; }
	}

	public class BitmapDrawable : Drawable
	{
		public Android.Views.GravityFlags Gravity { get; set; }
	}

	public class GradientDrawable : Drawable
	{
		public enum Orientation
		{
			TopBottom,
			LeftRight,
		}

		public int[] Colors { get; private set; }
		public float CornerRadius { get; private set; }

		public GradientDrawable(Orientation orientation, int[] colors)
		{
			// The orientation is dropped.
			Colors = colors;
		}

		public void SetColors(int[] colors)
		{
			Colors = colors;
		}

		public void SetCornerRadius(float radius)
		{
			CornerRadius = radius;
		}
	}

	public class LayerDrawable : Drawable
	{
		public Drawable[] Layers { get; private set; }

		public LayerDrawable(Drawable[] layers)
		{
			Layers = layers;
		}

		/// <summary>
		/// Insets are ignored.
		/// </summary>
		public void SetLayerInset(int index, int l, int t, int r, int b)
		{
		}
	}

	public class ShapeDrawable : Drawable
	{
		public Android.Graphics.Paint Paint { get; } = new Android.Graphics.Paint();

		public ShapeDrawable(Shapes.Shape shape)
		{
		}
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public class Shape : Java.Lang.Object
	{
	}

	public class RoundRectShape : Shape
	{
		public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii)
		{
		}
	}
}
