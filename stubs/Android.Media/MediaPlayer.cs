// Stand-in for Android.Media.MediaPlayer (Xamarin.Android): plays nothing audible; an mp3 "plays" for its length (read with NLayer), a video until stopped; stop() before prepare() throws, as on Android.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using NLayer;

namespace Android.Media
{
	public class MediaPlayer : Java.Lang.Object
	{
		private static readonly List<MediaPlayer> playing = new List<MediaPlayer>();

		private readonly object stateLock = new object();
		private readonly Stopwatch clock = new Stopwatch();
		private AssetFileDescriptor sourceAsset;
		private string sourcePath;
		private int duration = -1;
		private int startPosition;
		private bool isPlaying;
		private Timer timer;
		private int generation;
		private bool prepared;

		public event EventHandler Completion;

		public static IReadOnlyList<MediaPlayer> Playing
		{
			get
			{
				lock (playing)
				{
					return playing.ToArray();
				}
			}
		}

		public string DataSource { get; private set; }

		public bool Looping { get; set; }

		public bool IsPlaying
		{
			get
			{
				lock (stateLock)
				{
					return isPlaying;
				}
			}
		}

		public int Duration
		{
			get
			{
				lock (stateLock)
				{
					return duration;
				}
			}
		}

		public int CurrentPosition
		{
			get
			{
				lock (stateLock)
				{
					long position = startPosition;
					if (isPlaying)
					{
						position += clock.ElapsedMilliseconds;
					}
					if (duration >= 0)
					{
						position = Math.Min(position, duration);
					}
					return (int)Math.Min(position, int.MaxValue);
				}
			}
		}

		/// <summary>
		/// The source can be replaced in any state here, where Android allows SetDataSource only in
		/// the Idle state and throws IllegalStateException otherwise.
		/// </summary>
		public void SetDataSource(AssetFileDescriptor afd)
		{
			lock (stateLock)
			{
				sourceAsset = afd;
				sourcePath = null;
				DataSource = afd.Name;
				duration = -1;
			}
		}

		public void SetDataSource(string path)
		{
			lock (stateLock)
			{
				sourceAsset = null;
				sourcePath = path;
				DataSource = path;
				duration = -1;
			}
		}

		/// <summary>
		/// Does nothing here; on Android this sets the surface that shows the video.
		/// </summary>
		public void SetDisplay(ISurfaceHolder sh)
		{
		}

		/// <summary>
		/// Ignored here, since nothing is heard; Android sets the player's volume.
		/// </summary>
		public void SetVolume(float leftVolume, float rightVolume)
		{
		}

		public void Prepare()
		{
			lock (stateLock)
			{
				if (DataSource == null)
				{
					throw new InvalidOperationException("prepare() called without a data source");
				}
				if (sourcePath != null && !File.Exists(sourcePath))
				{
					throw new FileNotFoundException("media file not found", sourcePath);
				}
				duration = -1;
				startPosition = 0;
				if (string.Equals(Path.GetExtension(DataSource), ".mp3", StringComparison.OrdinalIgnoreCase))
				{
					using (System.IO.Stream source = sourceAsset != null ? sourceAsset.CreateInputStream() : File.OpenRead(sourcePath))
					using (MemoryStream copy = new MemoryStream())
					{
						source.CopyTo(copy);
						copy.Position = 0;
						using (MpegFile mpeg = new MpegFile(copy))
						{
							duration = (int)Math.Round(mpeg.Duration.TotalMilliseconds);
						}
					}
				}
				prepared = true;
			}
		}

		public void Start()
		{
			lock (stateLock)
			{
				if (isPlaying)
				{
					return;
				}
				if (duration >= 0 && startPosition >= duration)
				{
					startPosition = 0;
				}
				isPlaying = true;
				clock.Restart();
				Schedule();
			}
			lock (playing)
			{
				playing.Add(this);
			}
			Console.WriteLine("media play " + DataSource);
		}

		public void SeekTo(int msec)
		{
			lock (stateLock)
			{
				int position = Math.Max(0, msec);
				startPosition = duration >= 0 ? Math.Min(position, duration) : position;
				if (isPlaying)
				{
					clock.Restart();
					Schedule();
				}
			}
		}

		public void Stop()
		{
			string name;
			bool wasPlaying;
			lock (stateLock)
			{
				if (!prepared)
				{
					throw new Java.Lang.IllegalStateException("stop called in an unprepared state");
				}
				name = DataSource;
				wasPlaying = Halt();
				startPosition = 0;
			}
			if (wasPlaying)
			{
				Console.WriteLine("media stop " + name);
			}
		}

		public void Reset()
		{
			lock (stateLock)
			{
				Halt();
				startPosition = 0;
				duration = -1;
				prepared = false;
				sourceAsset = null;
				sourcePath = null;
				DataSource = null;
			}
		}

		public void Release()
		{
			Reset();
		}

		private bool Halt()
		{
			bool wasPlaying = isPlaying;
			isPlaying = false;
			generation++;
			timer?.Dispose();
			timer = null;
			clock.Reset();
			lock (playing)
			{
				playing.Remove(this);
			}
			return wasPlaying;
		}

		private void Schedule()
		{
			generation++;
			timer?.Dispose();
			timer = null;
			if (duration < 0 || (duration == 0 && Looping))
			{
				return;
			}
			int scheduled = generation;
			timer = new Timer(_ => OnEnd(scheduled), null, Math.Max(0, duration - startPosition), Timeout.Infinite);
		}

		private void OnEnd(int scheduled)
		{
			lock (stateLock)
			{
				if (scheduled != generation || !isPlaying)
				{
					return;
				}
				if (Looping && duration > 0)
				{
					startPosition = 0;
					clock.Restart();
					Schedule();
					return;
				}
				Halt();
				startPosition = duration;
			}
			Action raise = () => Completion?.Invoke(this, EventArgs.Empty);
			Looper mainLooper = Looper.MainLooper;
			if (mainLooper != null)
			{
				mainLooper.Post(raise);
			}
			else
			{
				raise();
			}
		}
	}
}
