/*
 * Holds only an instrument's name, given to the constructor.
 */
namespace MusicMaker.Model
{
	public class Instrument
	{
		public string name;

		public Instrument(string aName)
		{
			name = aName;
		}
	}
}
