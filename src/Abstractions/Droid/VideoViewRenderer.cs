/*
 * Shows the shared VideoView on Android as a SurfaceView and plays a looping MediaPlayer onto it.
 * A player is built when the surface is created or when Filename or ShouldPlay change. It is torn
 * down when the surface is destroyed or ShouldPlay turns off. The player field is the shared
 * state, and null means no player exists.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
using Android.Content;
using System;
using System.Timers;
using System.ComponentModel;
using Android.Widget;
using Android.Content.Res;
using Android.Media;
using Android.Webkit;
using Android.Graphics;
using System.Net.Http;
using Android.Views;

[assembly: ExportRenderer(typeof(MusicMaker.Abstractions.VideoView), typeof(MusicMaker.Abstractions.Droid.VideoViewRenderer))]

namespace MusicMaker.Abstractions.Droid
{
	public class VideoViewRenderer : ViewRenderer<VideoView, Android.Views.SurfaceView>, ISurfaceHolderCallback
	{
		VideoView view;
		MediaPlayer player;
		Android.Views.SurfaceView surface;

		public VideoViewRenderer ()
		{

		}

		protected override void OnElementChanged (ElementChangedEventArgs<VideoView> e)
		{
			base.OnElementChanged (e);

			// The native view is built only on first attach. The renderer registers itself for
			// surface callbacks so the player can get its display once the surface exists.
			if (e.OldElement == null) {
				if (Element != null) {
					view = Element;

					surface = new Android.Views.SurfaceView (Xamarin.Forms.Forms.Context);
					surface.Holder.AddCallback(this) ;
					SetNativeControl (surface);
				}
			}
		}

		protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged (sender, e);
			if (e.PropertyName == VideoView.FilenameProperty.PropertyName)
			{
				DestroyPlayer ();
				CreatePlayer ();
			} else if (e.PropertyName == VideoView.ShouldPlayProperty.PropertyName) {
				if (view.ShouldPlay) {
					DestroyPlayer ();
					CreatePlayer ();
				} else {
					DestroyPlayer ();
				}
			}
		}

		void CreatePlayer ()
		{
			// While a player exists this does nothing, so callers destroy first to restart.
			// Prepare blocks until the source is ready, and only then is Start called.
			if (player == null && view.Filename != null && view.ShouldPlay) {
				try {
					player = new MediaPlayer ();
					MusicMaker.SetDataSource (player, "Videos/" + view.Filename);
					player.Prepare ();
					player.Looping = true;
					player.Start ();
					if (surface != null) {
						player.SetDisplay (surface.Holder);
					}
				} catch (Java.Lang.Exception e) {
					e.PrintStackTrace ();
					player.Release ();
					player = null;
				}
			}
		}

		void DestroyPlayer ()
		{
			if (player != null) {
				player.Stop ();
				player.Reset();
				player.Release ();
				// Clearing the field lets the guard in CreatePlayer build a fresh player later.
				player = null;
			}
		}

		#region ISurfaceHolderCallback implementation
		public void SurfaceCreated (ISurfaceHolder holder)
		{
			CreatePlayer();
			if (player != null) {
				player.SetDisplay (holder);
			}
		}

		public void SurfaceChanged (ISurfaceHolder holder, Format format, int width, int height)
		{

		}

		/// <summary>
		/// Playback ends with the surface, and a later SurfaceCreated builds a new player.
		/// </summary>
		public void SurfaceDestroyed (ISurfaceHolder holder)
		{
			DestroyPlayer ();
		}
		#endregion
	}
}
