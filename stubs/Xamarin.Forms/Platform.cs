// Stand-in for Xamarin.Forms.Platform.Android: the application activity, the renderer registry and the base renderers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
	public interface IVisualElementRenderer
	{
		VisualElement Element { get; }
		global::Android.Views.View View { get; }
		void SetElement(VisualElement element);
		void Dispose();
	}

	public static class Platform
	{
		static readonly Dictionary<Type, Type> registry = new Dictionary<Type, Type>();
		static readonly Dictionary<VisualElement, IVisualElementRenderer> renderers = new Dictionary<VisualElement, IVisualElementRenderer>();

		internal static void Init(IEnumerable<Assembly> assemblies)
		{
			registry.Clear();
			renderers.Clear();
			foreach (var attribute in assemblies.SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>()))
			{
				registry[attribute.Handler] = attribute.Target;
			}
			Forms.Shown = Attach;
			Forms.Hidden = page => Detach(page);
		}

		public static IVisualElementRenderer GetRenderer(VisualElement element)
		{
			IVisualElementRenderer renderer;
			return renderers.TryGetValue(element, out renderer) ? renderer : null;
		}

		static void Attach(Page page)
		{
			if (!(page is NavigationPage))
			{
				page.ChildAdded -= OnChildAdded;
				page.ChildAdded += OnChildAdded;
				page.ChildRemoved -= OnChildRemoved;
				page.ChildRemoved += OnChildRemoved;
				CreateRenderers(page);
			}
		}

		static void Detach(Element element)
		{
			foreach (var child in element.LogicalChildren.ToList())
			{
				Detach(child);
			}
			var view = element as VisualElement;
			IVisualElementRenderer renderer;
			if (view != null && renderers.TryGetValue(view, out renderer))
			{
				renderers.Remove(view);
				renderer.Dispose();
			}
		}

		static void OnChildAdded(object sender, ElementEventArgs e)
		{
			if (e.Element.Parent == sender)
			{
				CreateRenderers(e.Element);
			}
		}

		static void OnChildRemoved(object sender, ElementEventArgs e)
		{
			if (e.Element.Parent == null)
			{
				Detach(e.Element);
			}
		}

		static void CreateRenderers(Element element)
		{
			var view = element as VisualElement;
			if (view != null && !renderers.ContainsKey(view))
			{
				for (var type = view.GetType(); type != null; type = type.BaseType)
				{
					Type rendererType;
					if (registry.TryGetValue(type, out rendererType))
					{
						var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType);
						renderers[view] = renderer;
						renderer.SetElement(view);
						break;
					}
				}
			}
			foreach (var child in element.LogicalChildren.ToList())
			{
				CreateRenderers(child);
			}
		}
	}

	public class FormsApplicationActivity : global::Android.App.Activity
	{
		Application application;
		bool paused;

		public Application Application { get { return application; } }

		protected void LoadApplication(Application app)
		{
			application = app;
			app.MainPage.SendAppearing();
			app.SendStart();
		}

		protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		protected override void OnPause()
		{
			base.OnPause();
			paused = true;
			if (application != null)
			{
				application.SendSleep();
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (paused && application != null)
			{
				application.SendResume();
			}
			paused = false;
		}

		public override void OnBackPressed()
		{
			if (application != null && application.VisiblePage.SendBackButtonPressed())
			{
				return;
			}
			if (application != null && application.ModalStack.Count > 0)
			{
				application.MainPage.Navigation.PopModalAsync();
				return;
			}
			base.OnBackPressed();
		}
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self)
		{
			return global::Android.Graphics.Color.FromArgb((int)(self.A * 255), (int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255));
		}
	}

	public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		public VisualElementRenderer() : base(Forms.Context)
		{
		}

		public TElement Element { get; private set; }
		VisualElement IVisualElementRenderer.Element { get { return Element; } }
		global::Android.Views.View IVisualElementRenderer.View { get { return this; } }

		public void SetElement(VisualElement element)
		{
			var old = Element;
			Element = (TElement)element;
			Element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		public new virtual void Dispose()
		{
			Element.PropertyChanged -= OnElementPropertyChanged;
		}
	}

	public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
	{
		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
			AddView(control);
		}

		public override void Dispose()
		{
			base.Dispose();
			var surface = Control as global::Android.Views.SurfaceView;
			if (surface != null)
			{
				surface.Destroy();
			}
		}
	}

	/// <summary>
	/// This renderer is empty in this stub, so a BoxView gets an empty native view with no colour
	/// painted, unlike Xamarin.Forms, whose box renderer draws the view's colour.
	/// </summary>
	public class BoxRenderer : VisualElementRenderer<BoxView>
	{
	}

	public class LabelRenderer : ViewRenderer<Label, TextView>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);
			if (Control == null)
			{
				SetNativeControl(new TextView(Context));
			}
			Control.Text = Element.Text;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			// Only Text is copied to the TextView here, whereas the Xamarin.Forms label renderer
			// also applies colour, font and alignment.
			if (e.PropertyName == Label.TextProperty.PropertyName)
			{
				Control.Text = Element.Text;
			}
		}
	}

	public class SliderRenderer : ViewRenderer<Slider, SeekBar>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Slider> e)
		{
			base.OnElementChanged(e);
			if (Control == null)
			{
				// The SeekBar is never given the slider's Minimum, Maximum or Value and reports no
				// changes back, unlike in Xamarin.Forms.
				SetNativeControl(new SeekBar(Context));
			}
		}
	}

	public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
		{
			base.OnElementChanged(e);
			if (Control == null)
			{
				SetNativeControl(new global::Android.Webkit.WebView(Context));
			}
			// Only an HtmlWebViewSource is loaded in this stub, so a URL source leaves the web
			// view blank, whereas Xamarin.Forms loads it.
			var html = Element.Source as HtmlWebViewSource;
			if (html != null)
			{
				Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
			}
		}
	}
}
