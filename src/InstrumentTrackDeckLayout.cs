/*
 * An AbsoluteLayout subtype with no members of its own.
 */
using Xamarin.Forms;

namespace MusicMaker
{
	public class InstrumentTrackDeckLayout : AbsoluteLayout
	{
	}
}
