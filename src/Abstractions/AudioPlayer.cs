/*
 * Plays a composition in one of two ways. A mission reward plays as an audio file through
 * MediaPlayer; the file is copied out of the app assets on first use. Anything else is rendered by
 * a SongProcessor and streamed as 16-bit stereo PCM into an AudioTrack from a background thread.
 * Every Play path calls Stop first, so at most one source is active. duration, in milliseconds,
 * comes from whichever source started. Progress, seeking and volume are routed to the active
 * source. The volume value is remembered and applied to the next source that starts.
 */
using System.IO;
using System.Threading;
using Android.Media;
using MusicMaker.Droid;
using MusicMaker.Model;

namespace MusicMaker.Abstractions
{
	public class AudioPlayer
	{
		/// <summary>
		/// This is one tenth of a second of interleaved samples. For example, a 44100 Hz rate with
		/// 2 channels gives 44100 * 2 / 10 = 8820.
		/// </summary>
		private const int BUFFER_SAMPLES = SongProcessor.SAMPLE_RATE * SongProcessor.NUM_CHANNELS / 10;

		private SongProcessor songProcessor;
		private AudioTrack audioTrack;
		private MediaPlayer mediaPlayer;
		private int duration;
		private float volume = 1.0f;
		private bool isPlaying;

		public void Play(Composition aComposition)
		{
			if (aComposition.IsMissionReward())
			{
				Stop();

				// The extracted reward file is reused on later plays. The asset copy happens only
				// when the file is not there yet.
				var songPath = Config.GetSongFilePath(aComposition);
				if (!File.Exists(songPath))
				{
					using (var asset = MusicMaker.Open(Config.GetRewardPath(aComposition)))
					using (var dest = File.Create(songPath))
						asset.CopyTo(dest);
				}

				mediaPlayer = new MediaPlayer();
				mediaPlayer.SetDataSource(songPath);
				mediaPlayer.Prepare();
				mediaPlayer.SetVolume(volume, volume);
				mediaPlayer.Start();
				// MediaPlayer reports the duration in milliseconds, the unit SeekTo and
				// ProgressPercentage expect.
				duration = mediaPlayer.Duration;
				return;
			}

			Play(new SongProcessor(aComposition));
		}

		public void Play(string aPath)
		{
			Play(new SongProcessor(aPath));
		}

		/// <summary>
		/// Plays the audio file that Config maps to the loop.
		/// </summary>
		public void Play(Instrument aInstrument, Loop aLoop)
		{
			Play(Config.GetInstrumentPath(aLoop));
		}

		private void Play(SongProcessor aSongProcessor)
		{
			Stop();

			var processor = aSongProcessor;
			// The duration is computed before Prepare, from the processor's own data.
			duration = processor.CalculateDuration();
			processor.Prepare(BUFFER_SAMPLES);

			var track = new AudioTrack(Android.Media.Stream.Music, SongProcessor.SAMPLE_RATE, ChannelOut.Stereo, Encoding.Pcm16bit,
				AudioTrack.GetMinBufferSize(SongProcessor.SAMPLE_RATE, ChannelOut.Stereo, Encoding.Pcm16bit), AudioTrackMode.Stream);
			track.SetStereoVolume(volume, volume);
			track.Play();

			songProcessor = processor;
			audioTrack = track;
			isPlaying = true;

			// The thread uses the local processor and track, not the fields. A later Play that
			// replaces the fields therefore cannot redirect this thread's writes. The loop ends
			// when Stop releases the processor or when Read returns no data.
			new Thread(() => {
				while (!processor.IsReleased)
				{
					byte[] data = processor.Read();
					if (data == null || data.Length == 0)
					{
						break;
					}
					track.Write(data, 0, data.Length);
				}
				// isPlaying is cleared only if this processor is still the current one. Without
				// this check, an old thread finishing late would mark newer playback as stopped.
				if (songProcessor == processor)
				{
					isPlaying = false;
				}
			}) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			// The processor is released before the track is stopped, so the writer loop sees
			// IsReleased and exits.
			if (songProcessor != null)
			{
				isPlaying = false;
				songProcessor.Release();
				songProcessor = null;
				audioTrack.Stop();
				audioTrack.Release();
				audioTrack = null;
			}

			if (mediaPlayer != null)
			{
				mediaPlayer.Stop();
				mediaPlayer.Release();
				mediaPlayer = null;
			}
		}

		public bool IsPlaying()
		{
			if (mediaPlayer != null)
			{
				return mediaPlayer.IsPlaying;
			}

			return isPlaying;
		}

		public double Progress()
		{
			if (mediaPlayer != null)
			{
				return mediaPlayer.CurrentPosition / 1000.0;
			}

			var processor = songProcessor;
			// CurrentPosition is in milliseconds. The result is in seconds, and 0 when nothing is
			// streaming.
			return processor == null || processor.IsReleased ? 0 : processor.CurrentPosition / 1000.0;
		}

		public double ProgressPercentage()
		{
			// Seconds are converted back to milliseconds to match duration. For example, 30 s into
			// a 120000 ms song gives 30000 / 120000 = 0.25.
			return duration > 0 ? Progress() * 1000.0 / duration : 0;
		}

		/// <summary>
		/// aFraction is a share of the song between 0 and 1. It is converted to milliseconds: 0.5
		/// of 120000 gives 60000.
		/// </summary>
		public void SeekTo(double aFraction)
		{
			if (mediaPlayer != null)
			{
				mediaPlayer.SeekTo((int)(aFraction * duration));
			}
			else if (songProcessor != null)
			{
				songProcessor.SeekTo((int)(aFraction * duration));
			}
		}

		public void SetVolume(float aVolume)
		{
			volume = aVolume;

			if (audioTrack != null)
			{
				audioTrack.SetStereoVolume(volume, volume);
			}

			if (mediaPlayer != null)
			{
				mediaPlayer.SetVolume(volume, volume);
			}
		}
	}
}
