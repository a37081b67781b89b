/*
 * WebView that keeps its HTML and grid index. When a video finishes with a non-negative index, it
 * replaces itself inside its parent Frame with a fresh copy loaded with the same HTML and index.
 */
using Xamarin.Forms;

#region "Custom Renderers (Native View, iOS/Android)"
namespace MusicMaker.Abstractions
{
	public class CustomWebView : WebView
	{
		public string htmlText;
		public int indexInGrid;

		public CustomWebView ()
		{		
		}

		public void OnYouTubeVideoFinishedPlaying(int aIndex)
		{
			if (aIndex >= 0)
			{
				Frame webBrowserFrame = this.ParentView as Frame;
				if (webBrowserFrame != null)
				{
					var browser = new CustomWebView();

					if (Device.Idiom == TargetIdiom.Tablet)
					{
						browser.WidthRequest = 300;
					}
					else
					{
						browser.WidthRequest = App.ScreenSize.Width - 16;
					}
					
					// Height is 56% of width, so a 300-wide tablet view is 168 high.
					browser.HeightRequest = browser.WidthRequest * 0.56;

					var src = new HtmlWebViewSource();
					src.Html = htmlText;
					browser.Source = src;

					browser.indexInGrid = indexInGrid;

					webBrowserFrame.Content = browser;
				}
			}
		}
	}
}
#endregion
