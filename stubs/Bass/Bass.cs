// Stand-in for the Un4seen BASS audio library (Un4seen.Bass): decodes WAV/PCM/MP3 lengths and serves raw bytes, no sound output, no DSP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NLayer;

namespace Un4seen.Bass
{
	/// <summary>
	/// Imitates the BASS API in memory, and nothing is played. Each stream or effect is an entry
	/// under a counted handle. WAV data chunks and raw .pcm bytes are served by GetData, and MP3
	/// files get only a length.
	/// </summary>
	[Flags]
	public enum BASSFlag
	{
		BASS_DEFAULT = 0,
		BASS_FX_FREESOURCE = 0x10000,
		BASS_STREAM_AUTOFREE = 0x40000,
		BASS_STREAM_DECODE = 0x200000
	}

	public enum BASSInit
	{
		BASS_DEVICE_DEFAULT = 0
	}

	public enum BASSActive
	{
		BASS_ACTIVE_STOPPED = 0,
		BASS_ACTIVE_PLAYING = 1
	}

	public enum BASSAttribute
	{
		BASS_ATTRIB_TEMPO = 0x10000,
		BASS_ATTRIB_TEMPO_PITCH = 0x10001,
		BASS_ATTRIB_TEMPO_OPTION_SEQUENCE_MS = 0x10013,
		BASS_ATTRIB_TEMPO_OPTION_SEEKWINDOW_MS = 0x10014
	}

	public enum BASSFXType
	{
		BASS_FX_DX8_COMPRESSOR = 1,
		BASS_FX_DX8_DISTORTION = 2,
		BASS_FX_DX8_ECHO = 3,
		BASS_FX_DX8_FLANGER = 4,
		BASS_FX_DX8_GARGLE = 5,
		BASS_FX_DX8_PARAMEQ = 7,
		BASS_FX_DX8_REVERB = 8
	}

	public class BASS_DX8_DISTORTION
	{
		public float fEdge = 15f;

		public void Preset_Default()
		{
			fEdge = 15f;
		}
	}

	public class BASS_DX8_ECHO
	{
		public float fWetDryMix = 50f;
	}

	public class BASS_DX8_COMPRESSOR
	{
		public float fThreshold = -20f;
		public float fRatio = 3f;

		public void Preset_HardCommercial()
		{
			fThreshold = -12f;
			fRatio = 8f;
		}
	}

	public class BASS_DX8_FLANGER
	{
		public float fWetDryMix = 50f;
		public float fDepth = 100f;
	}

	public class BASS_DX8_GARGLE
	{
		public int dwWaveShape;
	}

	public class BASS_DX8_PARAMEQ
	{
		public float fCenter = 8000f;
		public float fGain;

		public void Preset_High()
		{
			fCenter = 10000f;
			fGain = 12f;
		}
	}

	public class BASS_DX8_REVERB
	{
	}

	public static class BassNet
	{
		public static void Registration(string email, string registrationKey)
		{
		}
	}

	internal class BassChannel
	{
		public string FileName;
		public BASSFlag Flags;
		public int Rate = 44100;
		public int Channels = 2;
		public int BytesPerSample = 2;
		public byte[] Data;
		public long Length;
		public long Position;
		public bool Playing;
		public FileStream Encoder;
		public int EncoderHandle;
		public int Source;
		public readonly Dictionary<BASSAttribute, float> Attributes = new Dictionary<BASSAttribute, float>();
		public readonly Dictionary<int, BASSFXType> Effects = new Dictionary<int, BASSFXType>();
		public readonly List<object> FxParameters = new List<object>();

		public int BlockAlign
		{
			get { return Channels * BytesPerSample; }
		}

		public bool IsDecode
		{
			get { return (Flags & BASSFlag.BASS_STREAM_DECODE) != 0; }
		}

		public bool AtEnd
		{
			get { return Position >= Length; }
		}
	}

	public static class Bass
	{
		internal static readonly object sync = new object();
		private static readonly Dictionary<int, BassChannel> channels = new Dictionary<int, BassChannel>();
		private static int lastHandle;

		internal static int NewHandle()
		{
			lastHandle++;
			return lastHandle;
		}

		internal static int AddChannel(BassChannel channel)
		{
			int handle = NewHandle();
			channels[handle] = channel;
			return handle;
		}

		internal static BassChannel FindChannel(int handle)
		{
			BassChannel channel;
			return channels.TryGetValue(handle, out channel) ? channel : null;
		}

		internal static BassChannel FindChannelByEncoder(int encoderHandle)
		{
			if (encoderHandle <= 0)
				return null;
			foreach (BassChannel channel in channels.Values)
			{
				if (channel.EncoderHandle == encoderHandle)
					return channel;
			}
			return null;
		}

		internal static void CloseEncoder(BassChannel channel)
		{
			if (channel.Encoder != null)
			{
				channel.Encoder.Flush();
				channel.Encoder.Dispose();
				channel.Encoder = null;
			}
		}

		public static bool BASS_Init(int device, int freq, BASSInit flags, IntPtr win)
		{
			// Always succeeds here and ignores the device and rate, whereas BASS can fail to
			// initialise.
			return true;
		}

		public static bool BASS_Start()
		{
			Console.WriteLine("bass start");
			return true;
		}

		public static bool BASS_Stop()
		{
			lock (sync)
			{
				foreach (BassChannel channel in channels.Values)
					channel.Playing = false;
			}
			Console.WriteLine("bass stop");
			return true;
		}

		public static int BASS_StreamCreateFile(string file, long offset, long length, BASSFlag flags)
		{
			BassChannel channel;
			try
			{
				channel = OpenFile(file);
			}
			catch (IOException)
			{
				return 0;
			}
			catch (UnauthorizedAccessException)
			{
				return 0;
			}
			catch (InvalidDataException)
			{
				return 0;
			}
			if (channel == null)
				return 0;
			channel.FileName = file;
			channel.Flags = flags;
			lock (sync)
			{
				return AddChannel(channel);
			}
		}

		private static BassChannel OpenFile(string file)
		{
			if (string.IsNullOrEmpty(file) || !File.Exists(file))
				return null;
			byte[] bytes = File.ReadAllBytes(file);
			if (bytes.Length >= 12 && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF" && Encoding.ASCII.GetString(bytes, 8, 4) == "WAVE")
				return ParseWave(bytes);
			string extension = Path.GetExtension(file).ToLowerInvariant();
			if (extension == ".pcm")
			{
				BassChannel channel = new BassChannel();
				channel.Data = bytes;
				channel.Length = bytes.Length - (bytes.Length % channel.BlockAlign);
				return channel;
			}
			if (extension == ".mp3")
				return OpenMp3(file);
			return null;
		}

		private static BassChannel ParseWave(byte[] bytes)
		{
			BassChannel channel = null;
			int pos = 12;
			while (pos + 8 <= bytes.Length)
			{
				string id = Encoding.ASCII.GetString(bytes, pos, 4);
				long size = BitConverter.ToUInt32(bytes, pos + 4);
				int body = pos + 8;
				long available = Math.Min(size, bytes.Length - body);
				if (id == "fmt ")
				{
					if (available < 16)
						return null;
					channel = new BassChannel();
					channel.Channels = BitConverter.ToUInt16(bytes, body + 2);
					channel.Rate = (int)BitConverter.ToUInt32(bytes, body + 4);
					channel.BytesPerSample = BitConverter.ToUInt16(bytes, body + 14) / 8;
					if (channel.Channels == 0 || channel.Rate == 0 || channel.BytesPerSample == 0)
						return null;
				}
				else if (id == "data")
				{
					if (channel == null)
						return null;
					long dataLength = available - (available % channel.BlockAlign);
					channel.Data = new byte[dataLength];
					Buffer.BlockCopy(bytes, body, channel.Data, 0, (int)dataLength);
					channel.Length = dataLength;
					return channel;
				}
				pos = (int)Math.Min((long)body + size + (size & 1), bytes.Length);
			}
			return null;
		}

		private static BassChannel OpenMp3(string file)
		{
			double seconds;
			try
			{
				using (MpegFile mpeg = new MpegFile(file))
				{
					long frames = mpeg.Length / (mpeg.Channels * sizeof(float));
					seconds = frames / (double)mpeg.SampleRate;
				}
			}
			catch (Exception)
			{
				return null;
			}
			BassChannel channel = new BassChannel();
			channel.Length = SecondsToBytes(channel, seconds);
			return channel;
		}

		private static long SecondsToBytes(BassChannel channel, double seconds)
		{
			long frames = (long)Math.Floor(seconds * channel.Rate + 1e-6);
			return frames * channel.BlockAlign;
		}

		public static bool BASS_StreamFree(int handle)
		{
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				if (channel == null)
					return false;
				CloseEncoder(channel);
				channels.Remove(handle);
				if ((channel.Flags & BASSFlag.BASS_FX_FREESOURCE) != 0)
					channels.Remove(channel.Source);
				return true;
			}
		}

		public static bool BASS_ChannelPlay(int handle, bool restart)
		{
			string fileName;
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				if (channel == null || channel.IsDecode)
					return false;
				if (restart)
					channel.Position = 0;
				channel.Playing = true;
				fileName = channel.FileName;
			}
			Console.WriteLine("bass play " + fileName);
			return true;
		}

		public static BASSActive BASS_ChannelIsActive(int handle)
		{
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				if (channel == null)
					return BASSActive.BASS_ACTIVE_STOPPED;
				// A playing channel stays active until BASS_Stop here, whereas BASS marks it
				// stopped once playback reaches the end.
				bool active = channel.IsDecode ? !channel.AtEnd : channel.Playing;
				return active ? BASSActive.BASS_ACTIVE_PLAYING : BASSActive.BASS_ACTIVE_STOPPED;
			}
		}

		public static long BASS_ChannelGetLength(int handle)
		{
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				return channel == null ? -1 : channel.Length;
			}
		}

		public static double BASS_ChannelBytes2Seconds(int handle, long pos)
		{
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				if (channel == null || pos < 0)
					return -1;
				return (double)pos / ((long)channel.Rate * channel.BlockAlign);
			}
		}

		public static long BASS_ChannelSeconds2Bytes(int handle, double pos)
		{
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				if (channel == null || pos < 0)
					return -1;
				return SecondsToBytes(channel, pos);
			}
		}

		public static int BASS_ChannelGetData(int handle, float[] buffer, int length)
		{
			return GetData(handle, buffer, buffer == null ? 0 : buffer.Length * sizeof(float), length);
		}

		public static int BASS_ChannelGetData(int handle, byte[] buffer, int length)
		{
			return GetData(handle, buffer, buffer == null ? 0 : buffer.Length, length);
		}

		/// <summary>
		/// The whole length is taken as a byte count here, whereas BASS reads flags such as FFT or
		/// float requests from its high bits. Bytes are copied as they are, with no sample
		/// conversion.
		/// </summary>
		private static int GetData(int handle, Array buffer, int capacity, int length)
		{
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				if (channel == null || buffer == null || length < 0)
					return -1;
				if (channel.AtEnd)
				{
					CloseEncoder(channel);
					return -1;
				}
				int count = (int)Math.Min(Math.Min(length, capacity), channel.Length - channel.Position);
				byte[] chunk = new byte[count];
				// MP3 channels carry no Data, so they yield zero bytes here, where BASS would
				// return decoded samples.
				if (channel.Data != null)
					Buffer.BlockCopy(channel.Data, (int)channel.Position, chunk, 0, count);
				Buffer.BlockCopy(chunk, 0, buffer, 0, count);
				if (channel.Encoder != null)
					channel.Encoder.Write(chunk, 0, count);
				channel.Position += count;
				if (channel.AtEnd)
					CloseEncoder(channel);
				return count;
			}
		}

		/// <summary>
		/// Stored only here: tempo and pitch never change the data that GetData returns.
		/// </summary>
		public static bool BASS_ChannelSetAttribute(int handle, BASSAttribute attrib, float value)
		{
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				if (channel == null)
					return false;
				channel.Attributes[attrib] = value;
				return true;
			}
		}

		/// <summary>
		/// Effects are only recorded here and never touch the data.
		/// </summary>
		public static int BASS_ChannelSetFX(int handle, BASSFXType type, int priority)
		{
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				if (channel == null)
					return 0;
				int fxHandle = NewHandle();
				channel.Effects[fxHandle] = type;
				return fxHandle;
			}
		}

		public static bool BASS_FXSetParameters(int handle, object par)
		{
			lock (sync)
			{
				BassChannel channel = FindChannel(handle);
				if (channel == null)
				{
					foreach (BassChannel candidate in channels.Values)
					{
						if (candidate.Effects.ContainsKey(handle))
							channel = candidate;
					}
				}
				if (channel != null)
					channel.FxParameters.Add(par);
				// Returns true even when no channel or effect matches the handle, whereas BASS
				// reports failure.
				return true;
			}
		}
	}
}
