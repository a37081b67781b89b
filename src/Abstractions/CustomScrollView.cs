/*
 * A ScrollView with a public CanScroll flag that starts as true.
 */
using Xamarin.Forms;

namespace MusicMaker.Abstractions
{
	public class CustomScrollView : ScrollView
	{
		public bool CanScroll = true;
	}
}
