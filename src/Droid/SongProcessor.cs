/*
 * Mixes a song's sound files into 16-bit stereo PCM at 44100 Hz and writes it out as an AAC stream
 * with ADTS headers, or as a WAV file. Each Sound is a WAV or raw PCM file placed at a start
 * sample fixed by its loop index. Prepare(int) allocates a one-window float buffer. LoadSamples
 * then asks every Sound to mix its slice of the current window into that buffer, clamped to [-1,
 * 1]. Read turns the window into little-endian 16-bit bytes and loads the next window once the
 * current one is used up. Positions count interleaved channel values, so one second is 88200
 * samples. Release ends all use of the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Media;
using Java.Nio;
using Math = System.Math;
using Environment = System.Environment;
using Console = System.Console;
using Stream = System.IO.Stream;
using Application = Android.App.Application;
using System.Runtime.CompilerServices;
using MusicMaker.Model;
using System.Linq;
using Encoding = System.Text.Encoding;
using Android.Content;

namespace MusicMaker.Droid
{
	public class SongProcessor
	{
		/// <summary>
		/// A single source file mixed into the shared window; totalRead is 0 until the file
		/// overlaps a window, and the stream stays open across windows until every byte is read.
		/// </summary>
		private class Sound
		{
			private readonly SongProcessor gen;
			private readonly int firstSample;
			private readonly string path;
			private Stream stream;

			private int bitrate, totalLength, totalRead, lastSample;

			public Sound(SongProcessor gen, int loopIndex, string path)
			{
				this.gen = gen;
				// Loops sit back to back, so loop index 2 starts at sample 2 * 732060 = 1464120.
				this.firstSample = loopIndex * SAMPLES_PER_LOOP;
				this.path = path;
			}

			void Prepare()
			{
				if (path.EndsWith (".wav")) {
					stream = path.StartsWith ("Sounds/") ? MusicMaker.Open (path) : File.OpenRead (path);

					byte[] headerBytes = new byte[HEADER_SIZE];
					stream.Read (headerBytes, 0, headerBytes.Length);

					// Reads bits per sample at offset 34 and data size at offset 40 of the 44-byte
					// canonical WAV header, the same layout WAVE.GetHeader writes.
					bitrate = BitConverter.ToUInt16 (headerBytes, 34);
					totalLength = (int)BitConverter.ToUInt32 (headerBytes, 40);
				} 
				else if(path.EndsWith(".pcm")) {
					stream = File.OpenRead (path);
					bitrate = BIT_RATE_16;
					totalLength = (int)stream.Length;
				}
				else {
					Console.WriteLine ("don't know how to read: " + path);
				}

				totalRead = 0;
				// The end sample is the start plus the data length in samples; for example, 176400
				// bytes of 16-bit data starting at 0 end at 88200.
				lastSample = firstSample + totalLength / (bitrate / 8);
			}

			public int Apply(int currentSample)
			{
				// Decides only on the first window this sound touches; lastSample was already set
				// by the FindEndSample calls that Prepare(int) makes.
				if (totalRead == 0) {
					int s0 = firstSample, s1 = lastSample;
					int n0 = currentSample, n1 = currentSample + gen.samples.Length;
					bool overlapping = s0 <= n1 && n0 <= s1;
					if (overlapping) {
						Prepare ();
						if (currentSample > firstSample) {
							// After a seek into the middle of the sound, the bytes already played
							// are skipped; being 1000 samples past the start with 16-bit data
							// skips 2000 bytes, capped at the file length.
							totalRead = Math.Min ((currentSample - firstSample) * (bitrate / 8), totalLength);
							stream.Seek (totalRead, SeekOrigin.Current);
						}
					} else if (currentSample < firstSample) {
						// A sound that has not started yet reports a full window, so the mixer
						// keeps producing silence until it begins, and the song does not end
						// early.
						return gen.samples.Length;
					}
				}

				if (stream != null) {
					byte[] ba = gen.ba;
					int numSamples = gen.samples.Length * (bitrate / 8);
					// Byte offset inside the window where the sound starts; if the sound starts
					// 500 samples into the window, 16-bit data gives n = 1000, and those 500 slots
					// are left untouched.
					int n = (firstSample > currentSample ? firstSample - currentSample : 0) * (bitrate / 8);
					// Reads at most one window's worth of bytes after n, and never past the
					// sound's data length.
					int read = Math.Min (numSamples - n, totalLength - totalRead);
					read = stream.Read (ba, n, read);

					int s = 0;
					if (bitrate == BIT_RATE_16) {
						// Walks the bytes; positions before n only advance the slot index, and the
						// rest are decoded two bytes per sample.
						for (int i = 0; i < n + read; ) {
							if (i < n) {
								s++;
								i += 2;
							}
							else {
								// The 16-bit little-endian sample is placed in the top 16 bits of
								// an int, so the high byte supplies the sign; this gives the same
								// full 32-bit scale as 24-bit data, plus a 1.1 gain.
								ApplySample (s++, ba [i++] << BIT_RATE_16 | ba [i++] << BIT_RATE_24, 1.1f);
							}
						}
					}
					if (bitrate == BIT_RATE_24) {
						for (int i = 0; i < n + read; ) {
							if (i < n) {
								s++;
								i += 3;
							}
							else {
								// The three 24-bit bytes fill bits 8 to 31, so the value is on a
								// 32-bit scale.
								ApplySample (s++, ba [i++] << (8) | ba [i++] << (BIT_RATE_16) | ba [i++] << (BIT_RATE_24));
							}
						}
					}

					totalRead += read;
					// Once all data is consumed, the stream is closed; from then on stream is null
					// and totalRead is non-zero, so later calls return 0 and add nothing.
					if (totalRead >= totalLength) {
						stream.Close ();
						stream = null;
					}

					// s counts the window slots covered, skipped ones included, and LoadSamples
					// uses it as the window's length.
					return s;
				}

				return 0;
			}

			void ApplySample(int index, int sample, float boost = 1f)
			{
				// Dividing by 2^31 maps the 32-bit-scaled value into [-1, 1); it is added to what
				// the other sounds mixed in, then clamped.
				float newValue = boost*sample / 2147483648f;
				gen.samples[index] += newValue;
				if (gen.samples[index] > 1f) {
					gen.samples[index] = 1f;
				}
				if (gen.samples[index] < -1f) {
					gen.samples[index] = -1f;
				}
			}

			public int FindEndSample()
			{
				try {
					// The stream is opened only to read the length, and the finally block closes
					// it, so this also sets lastSample as a side effect.
					Prepare ();
					return firstSample + totalLength / (bitrate / 8);
				}
				finally {
					if (stream != null) {
						stream.Close ();
						stream = null;
					}
				}
			}

			public void Reset()
			{
				if (stream != null) {
					stream.Close ();
					stream = null;
				}

				// With totalRead back at 0, the next Apply checks overlap again and reopens the
				// file from its start.
				totalRead = 0;
			}
		}

		const int HEADER_SIZE = 44;
		public const int SAMPLE_RATE = 44100;
		public const int BIT_RATE_16 = 16;
		public const int BIT_RATE_24 = 24;
		public const int BIT_RATE_MAX = 24;
		public const int NUM_CHANNELS = 2;
		const int BLOCK_ALIGN_16 = NUM_CHANNELS * BIT_RATE_16 / 8; // 4
		const int BLOCK_ALIGN_24 = NUM_CHANNELS * BIT_RATE_24 / 8; // 6
		const int MAX_AMPLITUDE = 32760;
		const int SAMPLES_PER_LOOP = 732060;

		readonly List<Sound> sounds;

		float[] samples;
		byte[] ba;
		/// <summary>
		/// offset is the song position in samples, position is the read index inside the window,
		/// and limit is the number of valid samples in the window.
		/// </summary>
		int offset, position, limit;

		byte[] xbuff;

		public Action Listener;
		bool released;

		public SongProcessor(Composition composition)
		{
			sounds = LoadSounds (composition);
		}

		public SongProcessor(string path)
		{
			sounds = new List<Sound> ();
			sounds.Add (new Sound (this, 0, path));
		}

		public int CurrentSample {
			get {
				return offset;
			}
		}

		public int CurrentPosition {
			get {
				// Converts interleaved samples to milliseconds; an offset of 88200 gives 1000 ms.
				return (int) (CurrentSample / (SAMPLE_RATE * 2f) * 1000f);
			}
		}

		public bool IsReleased {
			get {
				return released;
			}
		}

		public int CalculateDuration()
		{
			// Total samples divided by rate and channel count; 176400 samples give 2000 ms.
			return (int) (1000f * ((float) CalculateSamples() / SAMPLE_RATE / NUM_CHANNELS));
		}

		public int CalculateSamples()
		{
			int numSamples = 0;
			foreach (Sound sound in sounds) {
				// The song ends where its last-ending sound ends.
				numSamples = Math.Max (numSamples, sound.FindEndSample ());
			}
			return numSamples;
		}

		public static bool CanCompress()
		{
			return true;
		}

		public static string FileExtension {
			get { 
				return CanCompress () ? "aac" : "wav";
			}
		}

		public async Task<string> CreateFileAsync(string name)
		{
			string outputName = name + "." + FileExtension;
			await Task.Run (async() =>
			{
				// The window is one second of stereo, 88200 values; Release afterwards clears the
				// sounds, so an instance can create only one file.
				Prepare (SAMPLE_RATE * NUM_CHANNELS);
				if (CanCompress ()) {
					await CreateAdtsFileAsync (outputName);
				} else {
					await CreateWaveFileAsync (outputName);
				}
				Release();
			});
			return outputName;
		}

		async Task CreateAdtsFileAsync(string name)
		{
			var encoder = CreateEncoder ();
			var outputInfo = new MediaCodec.BufferInfo ();
			var encoderInputBuffers = encoder.GetInputBuffers ();
			var encoderOutputBuffers = encoder.GetOutputBuffers ();
			Stream outputStream = null;
			int numSamples = 0;
			ByteBuffer buffer = null;
			byte[] header = null;
			bool inputDone = false, outputDone = false;
			while (!outputDone) {
				// The input dequeue waits without a timeout; once end of stream has been queued,
				// no more input is requested.
				int inputBufferIndex = inputDone ? -1 : encoder.DequeueInputBuffer (-1);
				if (inputBufferIndex >= 0) {
					buffer = encoderInputBuffers[inputBufferIndex];
					byte[] xbuff = Read (buffer);
					numSamples += xbuff.Length / 2;
					// The last chunk of PCM carries the EndOfStream flag so the encoder flushes
					// and marks its final output.
					inputDone = !HasMore;
					encoder.QueueInputBuffer (inputBufferIndex, 0, xbuff.Length, 0, inputDone ? MediaCodecBufferFlags.EndOfStream : 0);
				}
				// Waits up to 10000 microseconds for encoded output before feeding more input.
				int encoderStatus = encoder.DequeueOutputBuffer (outputInfo, 10000);
				if (encoderStatus == (int)MediaCodecInfoState.TryAgainLater) {
				} else if (encoderStatus == (int)MediaCodecInfoState.OutputFormatChanged) {
					var format = encoder.OutputFormat;
				} else if (encoderStatus == (int)MediaCodecInfoState.OutputBuffersChanged) {
					encoderOutputBuffers = encoder.GetOutputBuffers ();
				} else {
					// Drains every output buffer that is ready; each buffer is released back to
					// the codec whether or not it held data.
					while (encoderStatus >= 0) {
						if (encoderOutputBuffers.Length > encoderStatus && outputInfo.Size > 0) {
							if (outputStream == null) {
								// The file is created lazily, at the first encoded packet that
								// holds data.
								outputStream = OpenOutputFile (name);
							}

							var encodedData = encoderOutputBuffers [encoderStatus];
							encodedData.Position (outputInfo.Offset);
							encodedData.Limit (outputInfo.Offset + outputInfo.Size);

							int packetSize = outputInfo.Size + ADTS.HEADER_LEN;
							// The header encodes the packet length, so it is rebuilt only when the
							// size changes; the payload then overwrites everything after the first
							// 7 bytes.
							if (header == null || header.Length != packetSize) {
								header = new byte[packetSize];
								ADTS.ApplyHeader (header);
							}
							encodedData.Get (header, ADTS.HEADER_LEN, outputInfo.Size);
							encodedData.Position (outputInfo.Offset);

							await outputStream.WriteAsync (header, 0, header.Length);
							outputStream.Flush ();
						}

						encoder.ReleaseOutputBuffer (encoderStatus, false);
						// The encoder echoes the EndOfStream flag on its last output, which ends
						// both loops.
						if ((outputInfo.Flags & MediaCodecBufferFlags.EndOfStream) != 0) {
							outputDone = true;
							break;
						}

						encoderStatus = encoder.DequeueOutputBuffer (outputInfo, 10000);
					}
				}
			}
			if (outputStream != null) {
				outputStream.Close ();
			}
			encoder.Stop ();
			encoder.Release ();
			Console.WriteLine ("encoder stopping");
		}

		async Task CreateWaveFileAsync(string name)
		{
			var outputStream = OpenOutputFile (name);
			// A zeroed 44-byte placeholder header goes in first, because the data size is known
			// only after all PCM has been written.
			await outputStream.WriteAsync (new byte[WAVE.HEADER_LEN], 0, WAVE.HEADER_LEN);

			int numSamples = 0;
			while (HasMore) {
				byte[] xbuff = Read ();
				numSamples += xbuff.Length / 2;
				await outputStream.WriteAsync (xbuff, 0, xbuff.Length);
				outputStream.Flush ();
			}

			// Each value is 2 bytes, so this equals the bytes written; 88200 values give 176400
			// bytes.
			int numBytes = numSamples * sizeof(short);
			var header = WAVE.GetHeader (numBytes);
			// Moves back to the start and overwrites the placeholder with the real header.
			outputStream.Seek (0, SeekOrigin.Begin);
			outputStream.Write (header, 0, header.Length);

			outputStream.Flush ();
			outputStream.Close ();
		}

		/// <summary>
		/// Synchronized locks on the instance, so Read, SeekTo, Release and Prepare never
		/// interleave on shared buffers.
		/// </summary>
		[MethodImpl (MethodImplOptions.Synchronized)]
		public byte[] Read(ByteBuffer buffer = null)
		{
			int numSamples = limit - position;
			if (buffer != null) {
				// When filling a codec buffer, output is capped to what fits: half its capacity in
				// 16-bit values.
				numSamples = Math.Min (numSamples, buffer.Capacity () / 2);
			}

			int numBytes = numSamples * 2;
			if (xbuff == null || xbuff.Length != numBytes) {
				xbuff = new byte[numBytes];
			}

			int index = 0;
			for (int i = 0; i < numSamples; i++) {
				// Samples are already clamped to [-1, 1], so the scaled value stays within ±32760
				// and fits a short.
				Int16 xshort = Convert.ToInt16 (samples [position + i] * MAX_AMPLITUDE);
				xbuff [index++] = (byte) xshort;
				xbuff [index++] = (byte) (xshort >> 8);
			}
			if (buffer != null) {
				buffer.Clear ();
				buffer.Put (xbuff, 0, xbuff.Length);
			}
			offset += numSamples;
			position += numSamples;

			// Once the window is drained, the next window is mixed at the new offset; an empty
			// result leaves HasMore false.
			if (position == limit) {
				LoadSamples ();
			}

			return xbuff;
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		public void SeekTo(int msec)
		{
			// 1500 ms becomes sample 132300; setting position to limit forces LoadSamples to mix a
			// fresh window there.
			offset = (int)(msec / 1000f * SAMPLE_RATE * 2f);
			position = limit;
			foreach (Sound sound in sounds) {
				// Each sound is reset so it reopens and seeks to the new offset on the next Apply.
				sound.Reset ();
			}
			LoadSamples ();
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		public void Release()
		{
			released = true;

			samples = null;
			ba = null;
			xbuff = null;
			// Setting every index to -1 makes HasMore false, and released stops LoadSamples from
			// refilling.
			offset = position = limit = -1;

			foreach (Sound sound in sounds) {
				sound.Reset ();
			}
			sounds.Clear ();
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		public void Prepare(int numSamples)
		{
			// The result is not used; the call sets each sound's lastSample, which Apply's overlap
			// check depends on, so it must run before LoadSamples.
			CalculateSamples ();
			samples = new float[numSamples];
			// Three bytes per sample are room for a full window of 24-bit data read by Apply.
			ba = new byte[samples.Length * 3];

			LoadSamples ();
		}

		bool HasMore {
			get { 
				return position < limit;
			}
		}

		bool LoadSamples ()
		{
			if (!released) {
				// Mixes only at the start of the song or when the window is used up; otherwise,
				// the current window is kept.
				if (offset == 0 || position == limit) {
					Array.Clear (samples, 0, samples.Length);

					position = limit = 0;
					foreach (Sound sound in sounds) {
						// The window length is the longest span any sound covered; if every sound
						// returns 0, limit is 0 and output ends.
						limit = Math.Max (limit, sound.Apply (offset));
					}
					int n = 0;
					for (int i = 0; i < limit; ) {
						Int16 xshort = Convert.ToInt16 (samples [i++] * MAX_AMPLITUDE);
						ba [n++] = (byte)xshort;
						ba [n++] = (byte)(xshort >> 8);
					}
				}
			}

			return position < limit;
		}

		Stream OpenOutputFile(string name)
		{
			// Any existing file with the same name is deleted first, so each export starts empty
			// in the app's private files directory.
			var file = new Java.IO.File (Application.Context.FilesDir, name);
			if (file.Exists ()) {
				file.Delete ();
			}
			return Application.Context.OpenFileOutput(name, FileCreationMode.Private);
		}

		List<Sound> LoadSounds(Composition composition)
		{
			var sounds = new List<Sound> ();
			var tracks = composition.tracks;
			if (tracks != null) {
				foreach (Track track in tracks.Values) {
					if (track.loops != null) {
						// Index x in a track's loops array is the loop's slot in time and sets
						// where the sound starts; null slots are skipped.
						for (int x = 0; x < track.loops.Length; x++) {
							Loop loop = track.loops [x];
							if (loop != null) {
								if (loop.instrument.name == "Record") {
									// A recording uses the plain file when no effect is set or the
									// effect is "no_effect"; otherwise, the file with that effect
									// applied.
									if ((loop.voiceEffectId == null) || (loop.voiceEffectId == "no_effect")) {
										sounds.Add (new Sound (this, x, Config.GetRecordingFilePath (composition.identifier)));
									} else {
										sounds.Add (new Sound (this, x, Config.GetRecordingWithEffectFilePath (composition.identifier, loop.voiceEffectId)));
									}
								} else {
									sounds.Add (new Sound (this, x, Config.GetInstrumentPath(loop)));
								}
							}
						}
					}
				}
			}
			return sounds;
		}

		MediaCodec CreateEncoder()
		{
			var format = new MediaFormat ();
			// AAC-LC, stereo, 44100 Hz at 96 kbps; the returned encoder is already started.
			format.SetString(MediaFormat.KeyMime, "audio/mp4a-latm");
			format.SetInteger(MediaFormat.KeyChannelCount, NUM_CHANNELS);
			format.SetInteger(MediaFormat.KeySampleRate, SAMPLE_RATE);
			format.SetInteger(MediaFormat.KeyBitRate, 96*1000);
			format.SetInteger("aac-profile", (int)MediaCodecProfileType.Aacobjectlc);

			var encoder = MediaCodec.CreateEncoderByType ("audio/mp4a-latm");
			encoder.Configure(format, null, null, MediaCodecConfigFlags.Encode);
			encoder.Start();
			return encoder;
		}
	}

	/// <summary>
	/// Builds the 7-byte ADTS header that is put in front of each raw AAC packet.
	/// </summary>
	public class ADTS
	{
		public const int HEADER_LEN = 7;

		public static void ApplyHeader(byte[] packet)
		{
//			Bits          Appearance  Description
//			AAAAAAAA 	AAAAAAAA 	A sync word of all bits set to ONE.
//			AAAABCCD 	AAAABCC_ 	B = 0 for MPEG-4 and 1 for MPEG-2.
//			DDEEFFFG 	DD_ _FF_ 	CC: must be 00
//			DDHIJKLL 	DD__ _ _L 	_HIJK: Sample rate index
//			MMMMMMMN 	_ _ MMMMM 	FFF: Channels index
//			NNNNNNNN 	NNNNNNNN 	only 6 lowest bits of frame length
//			NNNNNNNN 	NNNNNNNN 	__P to protect from bitstream damage
//			B0000000 	B0000_ _ _		

			int PROFILE_AAC = 2;
			int FREQUENCY = 4;
			int CHANNEL_CHOICE = 2;
			// len is the whole packet, header included; ADTS stores it as a 13-bit frame length
			// split across bytes 3 to 5.
			int len = packet.Length;
			packet[0] = 0xFF;
			packet[1] = 0xF9;
			packet[2] = (byte)((((PROFILE_AAC - 1) << 6) + (FREQUENCY << 2) + (CHANNEL_CHOICE >> 2)));
			// The top two bits of the length go into byte 3, the next eight into byte 4, and the
			// low three into the top of byte 5; for example, len 1000 gives 0, 125 and 0.
			packet[3] = (byte)(((CHANNEL_CHOICE & 3) << 6) + (len >> 11));
			packet[4] = (byte)((len & 0x7FF) >> 3);
			packet[5] = (byte)(((len & 7) << 5) + 0x1F);
			packet[6] = 0xFC;
		}
	}

	public class WAVE
	{
		public const int HEADER_LEN = 44;

		private const int SAMPLE_RATE = 44100;
		private const int BIT_RATE_16 = 16;
		private const int BIT_RATE_24 = 24;
		private const int NUM_CHANNELS = 2;
		private const int BLOCK_ALIGN_16 = NUM_CHANNELS * BIT_RATE_16 / 8; // 4;
		private const int BLOCK_ALIGN_24 = NUM_CHANNELS * BIT_RATE_24 / 8; // 6;

		public static byte[] GetHeader(int dataSize)
		{
			var header = new byte[HEADER_LEN];
			// The RIFF size field counts everything after its first 8 bytes; dataSize 1000 gives
			// 1036.
			int totalDataLen = dataSize + HEADER_LEN;

			using (var writer = new BinaryWriter(new MemoryStream(header))) {

				// http://soundfile.sapp.org/doc/WaveFormat/

				// 0-12: RIFF chunk
				writer.Write ("RIFF".ToCharArray());
				// BinaryWriter writes little-endian, and these ASCII tags take one byte per
				// character, which keeps the header at exactly 44 bytes.
				writer.Write ((UInt32)(totalDataLen - 8));
				writer.Write ("WAVE".ToCharArray());

				// 12-36: fmt chunk
				writer.Write ("fmt ".ToCharArray());				// 12 fmt (0x666D7420)
				writer.Write ((UInt32)16);							// 4  Length of this header data, 16 for PCM 
				writer.Write ((UInt16)1);							// 2  Type of format, e.g. 1=PCM
				writer.Write ((UInt16)NUM_CHANNELS);                // 2  channels
				writer.Write ((UInt32)SAMPLE_RATE);                 // 4  sample rate
				// 44100 samples times a 4-byte block gives a byte rate of 176400 for 16-bit
				// stereo.
				writer.Write ((UInt32)(SAMPLE_RATE * BLOCK_ALIGN_16));	// 4  byte rate -- block align * sample rate
				writer.Write ((UInt16)BLOCK_ALIGN_16);	            // 2  block align -- (bits/channel * channels)/8
				writer.Write ((UInt16)BIT_RATE_16);                  // 2  bits per sample

				// 36-44:  data chunk
				writer.Write ("data".ToCharArray());     // 36  data
				// The size of the PCM data that follows, in bytes.
				writer.Write ((UInt32)dataSize);		 // 4  Length of following data
			}
			return header;
		}

	}
}
