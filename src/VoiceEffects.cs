/*
 * A Grid of tappable voice-effect icons, one per id returned by Config.GetVoiceEffects, laid out
 * four per row. Icons start at scale zero with the grid hidden. ShowVoiceEffects springs them in
 * one after another, and HideVoiceEffects hides the grid and resets them. SelectVoiceEffect swaps
 * the icon images between the normal and selected states. Children are added in the same order as
 * effects, so index i addresses the same effect in both.
 */
using System;
using Xamarin.Forms;
using Acr.UserDialogs;

namespace MusicMaker
{
	public partial class VoiceEffects : Grid
	{
		private string[] effects;
		private int effectsCount;
		private VisualElement Delegate;
		private string lastEffectId;

		public VoiceEffects(VisualElement aDelegate)
		{
			effects = Config.GetVoiceEffects();
			effectsCount = effects.Length;

			Delegate = aDelegate;

			for (var i = 0; i < effectsCount; i++)
			{
				var effectId = effects[i];

				var image = new Image
				{
					Source = ImageSource.FromFile(string.Format("icon_voice_{0}_normal", effectId)),
				};
				var tapGesture = new TapGestureRecognizer();
				// effectId is declared inside the loop, so each handler captures its own id rather
				// than the last one.
				tapGesture.Tapped += (s, e) => OnVoiceEffectTapped(effectId);
				image.GestureRecognizers.Add(tapGesture);

				// Column is i % 4 and row is i / 4, e.g. i = 5 lands at column 1, row 1.
				Children.Add(image, i % 4, i / 4);

				image.Scale = 0;
			}

			IsVisible = false;
		}

		public async void ShowVoiceEffects()
		{
			IsVisible = true;

			for (var i = 0; i < effectsCount; i++)
			{
				var button = Children[i];

				// Awaiting each 100 ms animation staggers the icons, so eight icons take about 800
				// ms.
				await button.ScaleTo(1, 100, Easing.SpringOut);
			}
		}

		public void HideVoiceEffects()
		{
			IsVisible = false;

			for (var i = 0; i < effectsCount; i++)
			{
				var button = Children[i];

				button.Scale = 0;
			}
		}

		public void SelectVoiceEffect(string aVoiceEffectId)
		{
			if (lastEffectId != null)
			{
				for (var i = 0; i < effectsCount; i++)
				{
					var effect = effects[i];

					if (effect == lastEffectId)
					{
						var image = Children[i] as Image;

						image.Source = ImageSource.FromFile(string.Format("icon_voice_{0}_normal", effect));

						break;
					}
				}
			}

			for (var i = 0; i < effectsCount; i++)
			{
				var effect = effects[i];

				if (effect == aVoiceEffectId)
				{
					var image = Children[i] as Image;

					image.Source = ImageSource.FromFile(string.Format("icon_voice_{0}_selected", effect));

					break;
				}
			}

			// Stored even when no icon matched; the next call then finds nothing to reset.
			lastEffectId = aVoiceEffectId;
		}
	}
}
