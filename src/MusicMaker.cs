/*
 * Android application class that stores itself in Instance when it is created, so that the static
 * Open and SetDataSource can read the app's assets; both throw a null reference if called before
 * OnCreate.
 */
using System;
using Android.App;
using Android.Media;
using Android.Runtime;

namespace MusicMaker
{
	[Application]
	public class MusicMaker : Application
	{
		public static MusicMaker Instance;

		public MusicMaker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			Instance = this;
		}

		public static System.IO.Stream Open(string aPath)
		{
			return Instance.Assets.Open(aPath);
		}

		public static void SetDataSource(MediaPlayer aPlayer, string aPath)
		{
			aPlayer.SetDataSource(Instance.Assets.OpenFd(aPath));
		}
	}
}
