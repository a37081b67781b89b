/*
 * Holds one loop: its instrument, name, duration and voice-effect id, which stays null unless one
 * is given.
 */
namespace MusicMaker.Model
{
	public class Loop
	{
		public Instrument instrument;
		public string name;
		public float duration;
		public string voiceEffectId;

		public Loop(Instrument aInstrument, string aName, float aDuration, string aVoiceEffectId = null)
		{
			instrument = aInstrument;
			name = aName;
			duration = aDuration;
			voiceEffectId = aVoiceEffectId;
		}
	}
}
