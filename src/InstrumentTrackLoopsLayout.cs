/*
 * A Xamarin.Forms StackLayout subclass that adds no members of its own.
 */
using Xamarin.Forms;

namespace MusicMaker
{
	public class InstrumentTrackLoopsLayout : StackLayout
	{
	}
}
