/*
 * Draws an InstrumentTrackLoopView as a layered background: a dashed rounded border, a vertical
 * gradient, and optional label, instrument and voice-effect bitmaps pinned to corners. Customize
 * rebuilds the whole LayerDrawable when a new element is attached and when the border color,
 * gradient end color, instrument image or voice-effect image changes. Other property changes, such
 * as the label image or gradient start color, do not trigger a redraw.
 */
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MusicMaker.Droid;
using Android.Views;
using System.ComponentModel;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics;
using System.Collections.Generic;
using MusicMaker.Abstractions.Droid;

[assembly: ExportRenderer(typeof(InstrumentTrackLoopView), typeof(InstrumentTrackLoopViewRenderer))]

namespace MusicMaker.Abstractions.Droid
{
	public class InstrumentTrackLoopViewRenderer : BoxRenderer
	{
		public InstrumentTrackLoopViewRenderer() : base()
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
		{
			base.OnElementChanged(e);

			if (e.OldElement == null)
			{
			}

			if (e.NewElement != null)
			{
				Customize();
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == InstrumentTrackLoopView.BorderColorProperty.PropertyName ||
			    e.PropertyName == InstrumentTrackLoopView.GradientEndColorProperty.PropertyName ||
			    e.PropertyName == InstrumentTrackLoopView.InstrumentImageNameProperty.PropertyName ||
			    e.PropertyName == InstrumentTrackLoopView.VoiceEffectImageNameProperty.PropertyName)
			{
				Customize();
			}
		}

		private void Customize()
		{
			var l = (Element as InstrumentTrackLoopView);

			// 8 dp in pixels, e.g. density 2 gives 16 px.
			float radius = this.Resources.DisplayMetrics.Density * 8.0f;

			// Eight values give x and y radii for the four corners; with no inner rectangle the
			// shape is a full rounded rectangle, drawn here as an outline only.
			var shape = new ShapeDrawable(new RoundRectShape(new float[] { radius, radius, radius, radius, radius, radius, radius, radius }, null, null));
			shape.Paint.SetStyle(Paint.Style.Stroke);
			shape.Paint.StrokeWidth = this.Resources.DisplayMetrics.Density * 2.0f;
			shape.Paint.Color = l.BorderColor.ToAndroid();
			// Dashes of 4 dp drawn and 2 dp gap.
			shape.Paint.SetPathEffect(new DashPathEffect(new float[] { this.Resources.DisplayMetrics.Density * 4.0f, this.Resources.DisplayMetrics.Density * 2.0f }, 0.0f));

			var gradient = new GradientDrawable(GradientDrawable.Orientation.TopBottom, new int[] { l.GradientStartColor.ToAndroid().ToArgb(), l.GradientEndColor.ToAndroid().ToArgb() });
			// Unlike the border, this radius is in raw pixels and is not scaled by density.
			gradient.SetCornerRadius(6.0f);

			var drawables = new List<Drawable>();
			drawables.Add(shape);
			drawables.Add(gradient);

			if (l.LabelImageName != null)
			{
				// The image is looked up by name at runtime; an unknown name gives identifier 0,
				// which GetDrawable cannot resolve.
				var labelDrawable = (BitmapDrawable)Resources.GetDrawable(Resources.GetIdentifier(l.LabelImageName, "drawable", Context.ApplicationContext.PackageName));
				labelDrawable.Gravity = GravityFlags.BottomRight;
				drawables.Add(labelDrawable);
			}

			if (l.InstrumentImageName != null)
			{
				var instrumentDrawable = (BitmapDrawable)Resources.GetDrawable(Resources.GetIdentifier(l.InstrumentImageName, "drawable", Context.ApplicationContext.PackageName));
				instrumentDrawable.Gravity = GravityFlags.TopLeft;
				drawables.Add(instrumentDrawable);
			}

			if (l.VoiceEffectImageName != null)
			{
				var voiceEffectDrawable = (BitmapDrawable)Resources.GetDrawable(Resources.GetIdentifier(l.VoiceEffectImageName, "drawable", Context.ApplicationContext.PackageName));
				voiceEffectDrawable.Gravity = GravityFlags.BottomLeft;
				drawables.Add(voiceEffectDrawable);
			}

			var layerdrawable = new LayerDrawable(drawables.ToArray());
			// Layers are 0 border, 1 gradient, then the bitmaps in the order added. With label and
			// instrument both set, they are layers 2 and 3 and get 8 px insets away from their
			// corners; a voice effect in that case gets no inset. Otherwise a voice effect is the
			// last layer and is inset from the left and bottom, e.g. instrument plus voice effect
			// puts it at index 3.
			if (l.LabelImageName != null && l.InstrumentImageName != null)
			{
				layerdrawable.SetLayerInset(2, 0, 0, 8, 8);
				layerdrawable.SetLayerInset(3, 8, 8, 0, 0);
			}
			else if (l.VoiceEffectImageName != null)
			{
				layerdrawable.SetLayerInset(drawables.Count - 1, 8, 0, 0, 8);
			}

			// A new background replaces the old one on every call.
			this.SetBackgroundDrawable(layerdrawable);
		}
}
}
