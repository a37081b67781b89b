/*
 * Android renderer registered for every Xamarin.Forms WebView, enabling JavaScript and a default
 * chrome client.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Webkit;

[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(MusicMaker.Abstractions.CustomWebViewRenderer))]

namespace MusicMaker.Abstractions
{
	public class CustomWebViewRenderer : WebViewRenderer
	{
		public CustomWebViewRenderer() : base()
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
		{
			base.OnElementChanged(e);

			// Setup runs only on first attach, so the native control is configured once.
			if (e.OldElement == null)
			{
				var webView = Control;
				webView.SetWebChromeClient(new WebChromeClient());
				webView.Settings.JavaScriptEnabled = true;

				webView.SetInitialScale(-1);
			}
		}
	}
}
