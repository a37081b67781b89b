// Stand-in for Android.Graphics.PathEffect and DashPathEffect (Xamarin.Android), mapped to SkiaSharp path effects.
using SkiaSharp;

namespace Android.Graphics
{
	public abstract class PathEffect
	{
		internal abstract SKPathEffect ToSKPathEffect();
	}

	public class DashPathEffect : PathEffect
	{
		private readonly float[] intervals;
		private readonly float phase;

		public DashPathEffect(float[] intervals, float phase)
		{
			this.intervals = (float[])intervals.Clone();
			this.phase = phase;
		}

		internal override SKPathEffect ToSKPathEffect()
		{
			return SKPathEffect.CreateDash(intervals, phase);
		}
	}
}
