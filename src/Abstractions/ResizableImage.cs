/*
 * An Image carrying a public CapWidth field, zero unless set.
 */
using Xamarin.Forms;

namespace MusicMaker.Abstractions
{
	public class ResizableImage : Image
	{
		public int CapWidth;
	}
}
