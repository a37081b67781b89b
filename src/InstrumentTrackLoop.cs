/*
 * One cell of an instrument track: a loop view filling the cell, with a delete button in the
 * top-right corner that starts hidden. SetLoop fills the view's colours and images from Config
 * lookups by loop name, instrument and voice effect. DeleteLoop empties the cell, restores the
 * view to its defaults, hides the button, and reports the removed loop to the nearest
 * InstrumentTrackDeck among its ancestors.
 */
using Xamarin.Forms;
using MusicMaker.Model;
using MusicMaker.Abstractions.Droid;

namespace MusicMaker
{
	public class InstrumentTrackLoop : AbsoluteLayout
	{
		/// <summary>
		/// The cell height is 64 on phones and 96 on every other idiom.
		/// </summary>
		public static float defaultBlockSize = Device.Idiom == TargetIdiom.Phone ? 64 : 96;

		public int index;
		public Loop loop;
		public InstrumentTrackLoopView loopView;

		private Image deleteBtn;

		public InstrumentTrackLoop(int aIndex, Instrument aInstrument)
		{
			index = aIndex;
			HeightRequest = defaultBlockSize;

			loopView = new InstrumentTrackLoopView();
			Children.Add(loopView, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

			deleteBtn = new Image();
			deleteBtn.Source = ImageSource.FromFile("btn_delete_loop");
			deleteBtn.IsVisible = false;
			TapGestureRecognizer deleteTap = new TapGestureRecognizer();
			deleteTap.Tapped += (s, e) => {
				App.PlaySoundEffect("btn_press");
				DeleteLoop();
			};
			deleteBtn.GestureRecognizers.Add(deleteTap);
			Children.Add(deleteBtn, new Rectangle(1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);
		}

		public void SetLoop(Loop aLoop)
		{
			loop = aLoop;
			loopView.GradientStartColor = Config.GetGradientStartColor(loop.name);
			loopView.LabelImageName = Config.GetLoopLabelFilename(loop.name);
			loopView.GradientEndColor = Config.GetGradientEndColor(loop.name);
			loopView.InstrumentImageName = Config.GetLoopInstrumentFilename(loop.instrument.name);
			loopView.VoiceEffectImageName = Config.GetLoopVoiceEffectFilename(loop);
		}

		public void SetVoiceEffect(string aVoiceEffectId)
		{
			// This changes the Loop object itself, so anyone else holding the same loop sees the
			// new voice effect.
			loop.voiceEffectId = aVoiceEffectId;
			loopView.VoiceEffectImageName = Config.GetLoopVoiceEffectFilename(loop);
		}

		public void SetDeleteButton(bool aVisible)
		{
			// The button is never shown on an empty cell, whatever aVisible is.
			deleteBtn.IsVisible = aVisible && loop != null;
		}

		public void Highlight(bool aHighlighted)
		{
			loopView.BorderColor = aHighlighted ? Color.White : Config.TrackLoopBorderColor;
		}

		private void DeleteLoop()
		{
			// The loop is kept before it is cleared, so the deck is told which loop was removed.
			Loop deletedLoop = loop;
			loop = null;

			loopView.GradientStartColor = Color.Transparent;
			loopView.LabelImageName = null;
			loopView.GradientEndColor = Color.Transparent;
			loopView.InstrumentImageName = null;
			loopView.VoiceEffectImageName = null;
			SetDeleteButton(false);

			// This walks up the parent chain until it finds an InstrumentTrackDeck. If there is
			// none, the cell is cleared but nothing is notified.
			for (var parent = ParentView; parent != null; parent = parent.ParentView)
			{
				var trackDeck = parent as InstrumentTrackDeck;
				if (trackDeck != null)
				{
					trackDeck.OnTrackLoopDeleted(deletedLoop);
					break;
				}
			}
		}
	}
}
