/*
 * On a tap, plays the press sound, unselects lastEffectId on the track deck, then selects the
 * tapped effect and reports it to the deck.
 */
namespace MusicMaker
{
	public partial class VoiceEffects
	{
		private void OnVoiceEffectTapped(string aEffectId)
		{
			App.PlaySoundEffect("btn_press");

			var trackDeck = Delegate as InstrumentTrackDeck;
			trackDeck.OnVoiceEffectUnselected(lastEffectId);

			SelectVoiceEffect(aEffectId);
			trackDeck.OnVoiceEffectSelected(aEffectId);
		}
	}
}
