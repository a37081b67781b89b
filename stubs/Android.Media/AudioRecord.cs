// Stand-in for Android.Media.AudioRecord (Xamarin.Android): the microphone; gives the PCM of the WAV named by MUSICMAKER_MIC (else silence), paced at real time.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Android.Media
{
	public class AudioRecord : Java.Lang.Object
	{
		private readonly object stateLock = new object();
		private readonly Stopwatch clock = new Stopwatch();
		private readonly int bytesPerSecond;
		private byte[] micData;
		private long position;
		private bool recording;

		/// <summary>
		/// Only the rate and channel setting are used; source, encoding and buffer size are
		/// ignored, 16-bit samples are assumed, and nothing is checked, where Android rejects
		/// invalid arguments.
		/// </summary>
		public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes)
		{
			int channels = channelConfig == ChannelIn.Stereo ? 2 : 1;
			bytesPerSecond = sampleRateInHz * channels * 2;
		}

		public static int GetMinBufferSize(int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat)
		{
			int channels = channelConfig == ChannelIn.Stereo ? 2 : 1;
			// Gives the bytes of 40 ms, rate × channels × 2 / 25; for example, 44100 Hz stereo
			// gives 7056, where Android's minimum depends on the device.
			return sampleRateInHz * channels * 2 / 25;
		}

		public void StartRecording()
		{
			byte[] data = null;
			string path = Environment.GetEnvironmentVariable("MUSICMAKER_MIC");
			if (!string.IsNullOrEmpty(path))
			{
				try
				{
					data = ReadWavData(path);
				}
				catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
				{
					Console.Error.WriteLine("microphone: cannot read " + path + ": " + e.Message);
				}
			}
			lock (stateLock)
			{
				micData = data;
				position = 0;
				recording = true;
				clock.Restart();
			}
			Console.WriteLine("microphone on");
		}

		public void Stop()
		{
			bool wasOn;
			lock (stateLock)
			{
				wasOn = recording;
				recording = false;
				clock.Reset();
			}
			if (wasOn)
			{
				Console.WriteLine("microphone off");
			}
		}

		public void Release()
		{
			Stop();
		}

		public async Task<int> ReadAsync(byte[] audioData, int offsetInBytes, int sizeInBytes)
		{
			byte[] data;
			long start;
			lock (stateLock)
			{
				if (!recording)
				{
					return 0;
				}
				data = micData;
				start = position;
			}
			int count = sizeInBytes;
			if (data != null)
			{
				count = (int)Math.Min(sizeInBytes, Math.Max(0, data.Length - start));
				// Once the WAV data is used up, each read gives 0 after a 20 ms pause, where a
				// real microphone keeps giving data.
				if (count == 0)
				{
					await Task.Delay(20);
					return 0;
				}
			}
			TimeSpan due = TimeSpan.FromSeconds((start + count) / (double)bytesPerSecond);
			TimeSpan wait = due - clock.Elapsed;
			if (wait > TimeSpan.Zero)
			{
				await Task.Delay(wait);
			}
			if (data != null)
			{
				Array.Copy(data, start, audioData, offsetInBytes, count);
			}
			else
			{
				Array.Clear(audioData, offsetInBytes, count);
			}
			lock (stateLock)
			{
				position = start + count;
			}
			return count;
		}

		private static byte[] ReadWavData(string path)
		{
			byte[] file = File.ReadAllBytes(path);
			if (file.Length < 12 || ReadAscii(file, 0) != "RIFF" || ReadAscii(file, 8) != "WAVE")
			{
				throw new InvalidDataException("not a RIFF/WAVE file");
			}
			int chunk = 12;
			while (chunk + 8 <= file.Length)
			{
				string id = ReadAscii(file, chunk);
				long size = BitConverter.ToUInt32(file, chunk + 4);
				long body = chunk + 8;
				if (id == "data")
				{
					long length = Math.Min(size, file.Length - body);
					byte[] data = new byte[length];
					Array.Copy(file, body, data, 0, length);
					return data;
				}
				long next = body + size + (size & 1);
				if (next > file.Length)
				{
					break;
				}
				chunk = (int)next;
			}
			throw new InvalidDataException("no data chunk");
		}

		private static string ReadAscii(byte[] buffer, int offset)
		{
			return System.Text.Encoding.ASCII.GetString(buffer, offset, 4);
		}
	}
}
