// Stand-in for Android.Media.AudioTrack (Xamarin.Android): the speaker; takes PCM paced at real time and, when MUSICMAKER_SPEAKER names a file, appends it (after volume) to that WAV.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Android.Media
{
	public class AudioTrack : Java.Lang.Object
	{
		private const double AheadSeconds = 0.1;
		private const int WavHeaderSize = 44;

		private static readonly object speakerLock = new object();
		private static readonly Dictionary<string, FileStream> speakerFiles = new Dictionary<string, FileStream>();

		private readonly object stateLock = new object();
		private readonly Stopwatch clock = new Stopwatch();
		private readonly int sampleRate;
		private readonly int channels;
		private readonly int bytesPerSecond;
		private readonly string speakerPath;
		private long bytesAccepted;
		private int generation;
		private bool released;
		private float leftVolume = 1f;
		private float rightVolume = 1f;

		/// <summary>
		/// The encoding, buffer size, mode and stream type are ignored. Data is always taken as
		/// 16-bit little-endian PCM, and any channel setting but Stereo as mono, while Android
		/// honours the encoding it is given.
		/// </summary>
		public AudioTrack(Stream streamType, int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode)
		{
			sampleRate = sampleRateInHz;
			channels = channelConfig == ChannelOut.Stereo ? 2 : 1;
			bytesPerSecond = sampleRate * channels * 2;
			speakerPath = Environment.GetEnvironmentVariable("MUSICMAKER_SPEAKER");
			if (string.IsNullOrEmpty(speakerPath))
			{
				speakerPath = null;
			}
			PlayState = PlayState.Stopped;
		}

		public PlayState PlayState { get; private set; }

		public static int GetMinBufferSize(int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat)
		{
			int channelCount = channelConfig == ChannelOut.Stereo ? 2 : 1;
			// A fixed 40 ms of 16-bit audio whatever the encoding: 44100 Hz stereo gives 44100 × 2
			// × 2 / 25 = 7056 bytes. Android's minimum depends on the device.
			return sampleRateInHz * channelCount * 2 / 25;
		}

		public void Play()
		{
			lock (stateLock)
			{
				if (released)
				{
					throw new InvalidOperationException("play() called on a released AudioTrack");
				}
				if (PlayState == PlayState.Playing)
				{
					return;
				}
				PlayState = PlayState.Playing;
				clock.Start();
				if (speakerPath != null)
				{
					OpenSpeaker(speakerPath, sampleRate, channels);
				}
				Monitor.PulseAll(stateLock);
			}
			Console.WriteLine("speaker play");
		}

		/// <summary>
		/// Drops pending data at once and resets pacing. On Android, stopping a streaming track
		/// lets the data already written finish playing. Unlike Android, it also prints to the
		/// console.
		/// </summary>
		public void Stop()
		{
			bool wasOn;
			lock (stateLock)
			{
				wasOn = PlayState != PlayState.Stopped;
				Halt();
			}
			if (wasOn)
			{
				Console.WriteLine("speaker stop");
			}
		}

		public void Release()
		{
			lock (stateLock)
			{
				Halt();
				released = true;
			}
		}

		public void SetStereoVolume(float leftGain, float rightGain)
		{
			lock (stateLock)
			{
				leftVolume = Math.Clamp(leftGain, 0f, 1f);
				rightVolume = Math.Clamp(rightGain, 0f, 1f);
			}
		}

		public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
		{
			lock (stateLock)
			{
				if (released)
				{
					return -3;
				}
				byte[] scaled = Scale(audioData, offsetInBytes, sizeInBytes);
				int frameSize = channels * 2;
				int startGeneration = generation;
				int done = 0;
				while (done < sizeInBytes && generation == startGeneration)
				{
					long allowed = (long)((clock.Elapsed.TotalSeconds + AheadSeconds) * bytesPerSecond);
					allowed -= allowed % frameSize;
					long room = allowed - bytesAccepted;
					if (room > 0)
					{
						int count = (int)Math.Min(room, sizeInBytes - done);
						if (speakerPath != null)
						{
							AppendSpeaker(speakerPath, scaled, done, count);
						}
						bytesAccepted += count;
						done += count;
					}
					else if (clock.IsRunning)
					{
						double waitSeconds = (bytesAccepted + frameSize) / (double)bytesPerSecond - AheadSeconds - clock.Elapsed.TotalSeconds;
						Monitor.Wait(stateLock, TimeSpan.FromMilliseconds(Math.Clamp(waitSeconds * 1000, 1, 50)));
					}
					else
					{
						Monitor.Wait(stateLock);
					}
				}
				return done;
			}
		}

		private void Halt()
		{
			PlayState = PlayState.Stopped;
			clock.Reset();
			bytesAccepted = 0;
			generation++;
			Monitor.PulseAll(stateLock);
		}

		private byte[] Scale(byte[] audioData, int offset, int size)
		{
			byte[] scaled = new byte[size];
			for (int i = 0; i + 1 < size; i += 2)
			{
				float gain = channels == 2 && (i / 2) % 2 == 1 ? rightVolume : leftVolume;
				int sample = (short)(audioData[offset + i] | (audioData[offset + i + 1] << 8));
				int value = (int)Math.Round(sample * gain);
				value = Math.Clamp(value, short.MinValue, short.MaxValue);
				scaled[i] = (byte)value;
				scaled[i + 1] = (byte)(value >> 8);
			}
			if (size % 2 == 1)
			{
				scaled[size - 1] = audioData[offset + size - 1];
			}
			return scaled;
		}

		private static void OpenSpeaker(string path, int sampleRate, int channels)
		{
			lock (speakerLock)
			{
				if (speakerFiles.ContainsKey(path))
				{
					return;
				}
				string directory = Path.GetDirectoryName(Path.GetFullPath(path));
				Directory.CreateDirectory(directory);
				FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
				byte[] header = new byte[WavHeaderSize];
				WriteAscii(header, 0, "RIFF");
				WriteUInt32(header, 4, WavHeaderSize - 8);
				WriteAscii(header, 8, "WAVE");
				WriteAscii(header, 12, "fmt ");
				WriteUInt32(header, 16, 16);
				WriteUInt16(header, 20, 1);
				WriteUInt16(header, 22, channels);
				WriteUInt32(header, 24, sampleRate);
				WriteUInt32(header, 28, sampleRate * channels * 2);
				WriteUInt16(header, 32, channels * 2);
				WriteUInt16(header, 34, 16);
				WriteAscii(header, 36, "data");
				WriteUInt32(header, 40, 0);
				file.Write(header, 0, header.Length);
				file.Flush();
				speakerFiles[path] = file;
			}
		}

		private static void AppendSpeaker(string path, byte[] data, int offset, int count)
		{
			lock (speakerLock)
			{
				FileStream file = speakerFiles[path];
				file.Seek(0, SeekOrigin.End);
				file.Write(data, offset, count);
				long dataSize = file.Length - WavHeaderSize;
				byte[] size = new byte[4];
				WriteUInt32(size, 0, dataSize + WavHeaderSize - 8);
				file.Seek(4, SeekOrigin.Begin);
				file.Write(size, 0, 4);
				WriteUInt32(size, 0, dataSize);
				file.Seek(40, SeekOrigin.Begin);
				file.Write(size, 0, 4);
				file.Flush();
			}
		}

		private static void WriteAscii(byte[] buffer, int offset, string text)
		{
			for (int i = 0; i < text.Length; i++)
			{
				buffer[offset + i] = (byte)text[i];
			}
		}

		private static void WriteUInt16(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
		}

		private static void WriteUInt32(byte[] buffer, int offset, long value)
		{
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 3] = (byte)(value >> 24);
		}
	}
}
