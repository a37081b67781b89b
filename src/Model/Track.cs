/*
 * Pairs an instrument with an array of loops, both set by the constructor.
 */
namespace MusicMaker.Model
{
	public class Track
	{
		public Instrument instrument;
		public Loop[] loops;

		public Track(Instrument aInstrument, Loop[] aLoops)
		{
			instrument = aInstrument;
			loops = aLoops;
		}
	}
}
