/*
 * A loop block on the composer screen. Holding it plays a preview after a delay, and dragging it
 * lifts it out of its palette and onto the track deck, where dropping it fills an empty track
 * slot. OnDragTouchBegan must run before OnDragTouchMoved and OnDragTouchEnded because it looks up
 * the deck, scroll view and track layout that they use. While dragging, any empty slot under the
 * block is tinted darker, and all empty slots are cleared on release.
 */
using Xamarin.Forms;
using MusicMaker.Abstractions;
using Acr.UserDialogs;
using MusicMaker.Model;
using System.Timers;

namespace MusicMaker
{
	public class InstrumentLoopView : BoxView
	{
		public static double defaultBlockWidth = Device.Idiom == TargetIdiom.Phone ? 56 : 86;
		public static double defaultBlockHeight = Device.Idiom == TargetIdiom.Phone ? 56 : 86;

		public static readonly BindableProperty GradientStartColorProperty =
			BindableProperty.Create<InstrumentLoopView,Color>(p => p.GradientStartColor, Color.Transparent);

		public static readonly BindableProperty GradientEndColorProperty =
			BindableProperty.Create<InstrumentLoopView,Color>(p => p.GradientEndColor, Color.Transparent);

		public Color GradientStartColor {
			get { return (Color)GetValue (GradientStartColorProperty); }
			set { SetValue (GradientStartColorProperty, value); }
		}

		public Color GradientEndColor {
			get { return (Color)GetValue (GradientEndColorProperty); }
			set { SetValue (GradientEndColorProperty, value); }
		}

		public bool IsDragging {
			get { return isDragging; }
		}

		public Loop loop;
		ComposerPage composerPage;

		InstrumentLoopsLayout instrumentLoopsLayout;
		AbsoluteLayout trackDeckLayout;
        ScrollView trackScrollView;
		InstrumentTrackLoopsLayout trackLoopsLayout;
		/// <summary>
		/// One-shot preview timer; it is null when no preview is pending.
		/// </summary>
		System.Timers.Timer previewTimer;
		/// <summary>
		/// Records that the preview darkened the gradient, so that StopLoopPreview brightens it
		/// back exactly once.
		/// </summary>
		bool didDarkenLoopColor;
		bool isDragging;

		public InstrumentLoopView (Loop aLoop, ComposerPage aComposerPage)
		{
			loop = aLoop;
			composerPage = aComposerPage;
		}

		public void CancelTouch()
		{
			OnTouchEnded ();
			if(IsDragging)
			{
				OnDragTouchEnded (true);
			}
		}

		public void OnTouchBegan()
		{
			isDragging = false;
			StartLoopPreview ();
		}

		public void OnTouchMoved()
		{
			StopLoopPreview ();
		}

		public void OnTouchEnded()
		{
			StopLoopPreview ();
		}

		public void OnDragTouchBegan(double x, double y)
		{
			isDragging = true;
			StopLoopPreview ();
			// Walks a fixed view hierarchy: the palette is the direct parent, the deck is two
			// levels above it, and the track scroll view is the second child of the deck's first
			// StackLayout. Any other structure makes these casts yield null and the next line
			// throw.
			instrumentLoopsLayout = ParentView as InstrumentLoopsLayout;
			trackDeckLayout = instrumentLoopsLayout.ParentView.ParentView as AbsoluteLayout;
            trackScrollView = ((trackDeckLayout.Children[0] as StackLayout).Children[1]) as ScrollView;
            trackLoopsLayout = trackScrollView.Content as InstrumentTrackLoopsLayout;

			// A copy takes this block's place in the palette so the loop stays available there
			// while this instance moves onto the deck.
			InstrumentLoopView dragLoopView = new InstrumentLoopView (loop, composerPage);
            dragLoopView.WidthRequest = this.WidthRequest;
            dragLoopView.HeightRequest = this.HeightRequest;
			dragLoopView.GradientStartColor = GradientStartColor;
			dragLoopView.GradientEndColor = GradientEndColor;
			dragLoopView.Layout (Bounds);

			instrumentLoopsLayout.Children.Add (dragLoopView);
			trackDeckLayout.Children.Add (this);
            // Centers the block horizontally on the touch and vertically in the second block row,
            // shrunk to the block size minus 16. For example, with a block size of 100 and a
            // Height of 84, the top is 100 + (50 - 42) = 108.
            Layout (new Rectangle (
				new Point (
					x - (Width / 2),
                    (InstrumentTrackLoop.defaultBlockSize) + (InstrumentTrackLoop.defaultBlockSize/2f - (Height / 2))
				),
				new Size ((InstrumentTrackLoop.defaultBlockSize) - 16, (InstrumentTrackLoop.defaultBlockSize) - 16)
			));
		}

		public void OnDragTouchMoved(double x, double y)
		{
			// Here x and y are added to the current position, so they act as offsets rather than
			// absolute coordinates.
			Rectangle frame = new Rectangle (
				new Point (
					x + X,
					y + Y
				),
				Bounds.Size
			);
			Layout(frame);

			foreach (InstrumentTrackLoop instrumentTrackLoops in trackLoopsLayout.Children) {
				if (instrumentTrackLoops.loop == null) {
					instrumentTrackLoops.loopView.GradientStartColor = Color.Transparent;
					instrumentTrackLoops.loopView.GradientEndColor = Color.Transparent;

					Rectangle itlBounds = instrumentTrackLoops.Bounds;
					// Converts the slot's bounds from scroll content coordinates to deck
					// coordinates. A slot at Left 300 in a scroll view at 20 scrolled by 150 ends
					// up at 170.
					itlBounds.Left += trackScrollView.Bounds.Left - trackScrollView.ScrollX;

					// Each empty slot was cleared above, so only the slots overlapping the block
					// stay tinted.
					if(frame.IntersectsWith(itlBounds)) {
						instrumentTrackLoops.loopView.GradientStartColor = GradientStartColor.AddLuminosity(-0.2);
						instrumentTrackLoops.loopView.GradientEndColor = GradientEndColor.AddLuminosity(-0.2);
					}
				}
			}
		}

		public void OnDragTouchEnded(bool cancelled = false)
		{
			isDragging = false;

			if (!cancelled){
				foreach (InstrumentTrackLoop instrumentTrackLoops in trackLoopsLayout.Children) {
					if (instrumentTrackLoops.loop == null) {
						Rectangle itlBounds = instrumentTrackLoops.Bounds;
						itlBounds.Left += trackScrollView.Bounds.Left - trackScrollView.ScrollX;

						// Only the first overlapping empty slot takes the loop; the break stops it
						// from filling several slots.
						if (Bounds.IntersectsWith(itlBounds)) {
							App.PlaySoundEffect ("object");
							instrumentTrackLoops.SetLoop (loop);
							instrumentTrackLoops.SetDeleteButton (true);
							break;
						}
					}
				}
			}

			foreach (InstrumentTrackLoop instrumentTrackLoops in trackLoopsLayout.Children) {
				if (instrumentTrackLoops.loop == null) {
					instrumentTrackLoops.loopView.GradientStartColor = Color.Transparent;
					instrumentTrackLoops.loopView.GradientEndColor = Color.Transparent;
				}
			}
				
			// The dragged view is hidden and disabled but stays in the deck's children.
			Opacity = 0;
			IsEnabled = false;
		}

		void StartLoopPreview()
		{
			previewTimer = new System.Timers.Timer (500);
			previewTimer.AutoReset = false;
			previewTimer.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) => {
				Device.BeginInvokeOnMainThread(() => {
					// Drops a stale callback from a timer that has since been stopped or replaced,
					// because Elapsed runs on another thread and can arrive after StopLoopPreview.
					if (sender != previewTimer) {
						return;
					}
					Analytics.LogEvent("ComposerLoopPreviewed", false);			
					composerPage.audioPlayer.Play (loop.instrument, loop);
					didDarkenLoopColor = true;
					// Darkens by 0.25 while the preview plays; StopLoopPreview adds the same
					// amount back.
					GradientStartColor = GradientStartColor.AddLuminosity(-0.25);
					GradientEndColor = GradientEndColor.AddLuminosity(-0.25);
				});
			};
			previewTimer.Start ();
		}

		void StopLoopPreview()
		{
			if (previewTimer != null) {
				previewTimer.Stop ();
				previewTimer.Close ();
				previewTimer = null;
			}
			// The player is stopped even when no preview ever started.
			composerPage.audioPlayer.Stop ();
			if (didDarkenLoopColor) {
				didDarkenLoopColor = false;

				GradientStartColor = GradientStartColor.AddLuminosity(0.25);
				GradientEndColor = GradientEndColor.AddLuminosity(0.25);
			}
		}
	}
}
