/*
 * An AbsoluteLayout subtype with no members of its own.
 */
using Xamarin.Forms;

namespace MusicMaker.Abstractions
{
	public class InstrumentLoopsLayout : AbsoluteLayout
	{
	}
}
