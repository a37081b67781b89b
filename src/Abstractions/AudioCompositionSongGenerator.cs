/*
 * Mixes a composition into a 16-bit stereo PCM WAV song file. GenerateSongFile builds a generator,
 * awaits runAsync, then tells the delegate page that generation is done. runAsync creates the
 * shared Buffers and writes a 44-byte header sized by getDataSize. Then, for each loop index, it
 * clears the float mix, adds instrument loop samples and recording samples through applySample,
 * converts the mix to bytes and writes no more than the remaining data size. Every helper that
 * touches buffers depends on runAsync having created them first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using MusicMaker.Model;
using Xamarin.Forms;

namespace MusicMaker.Abstractions
{
	/// <summary>
	/// Audio composition song generator.
	/// </summary>
    public class AudioCompositionSongGenerator
	{
		private const int HEADER_SIZE = 44;
		private const int SAMPLE_RATE = 44100;
		private const int BIT_RATE_16 = 16; //bits per sample
		private const int BIT_RATE_24 = 24; //bits per sample
		private const int NUM_CHANNELS = 2;
		/// <summary>
		/// Bytes per frame: 2 channels times 2 bytes for 16-bit, or 2 times 3 for 24-bit.
		/// </summary>
		private const int BLOCK_ALIGN_16 = 4;
		private const int BLOCK_ALIGN_24 = 6;
		/// <summary>
		/// Scale for turning a mix value clamped to [-1, 1] into a 16-bit value, so the result
		/// stays within short range.
		/// </summary>
		private const int MAX_AMPLITUDE = 32760;

		// Normalized properties
		private const double LOOP_DURATION = 8.3478231292517;
		/// <summary>
		/// One loop counted in 16-bit values; LOOP_SIZE_16 and LOOP_SIZE_24 are this count times 2
		/// and times 3 bytes.
		/// </summary>
		private const int LOOP_SIZE_SAMPLES = 736277;
		private const int LOOP_SIZE_16 = 1472554;
		private const int LOOP_SIZE_24 = 2208831;

		private readonly Composition composition;
		private readonly String recordFile;
		private readonly int recordFileLength;
		private readonly List<Track> instrumentTracks;

		/// <summary>
		/// Records the recording's byte length, or 0 if there is no file, and keeps every track
		/// except the one whose instrument is named "Record", which applyRecord handles on its own.
		/// </summary>
		private AudioCompositionSongGenerator(Composition composition)
		{
			this.composition = composition;
			this.recordFile = Config.GetRecordingFilePath(composition.identifier);
			this.recordFileLength = File.Exists(recordFile) ? (int)new FileInfo(recordFile).Length : 0;
			this.instrumentTracks = new List<Track>();

			foreach (Track track in composition.tracks.Values)
			{
				if (track.instrument.name != "Record")
				{
					this.instrumentTracks.Add(track);
				}
			}
		}

		/// <summary>
		/// Scratch storage for one loop; samples holds one float per interleaved 16-bit value, and
		/// buffer16 receives the converted bytes.
		/// </summary>
		private class Buffers
		{
			public readonly byte[] header;
			public readonly byte[] buffer16;
			public readonly byte[] buffer24;
			public readonly float[] samples;

			public Buffers()
			{
				this.header = new byte[HEADER_SIZE];
				this.buffer16 = new byte[LOOP_SIZE_16];
				this.buffer24 = new byte[LOOP_SIZE_24];
				this.samples = new float[LOOP_SIZE_SAMPLES];
			}
		}

		private Buffers buffers;

		/// <summary>
		/// The callback runs only after the whole file has been written, and only for the three
		/// page types tested; any other delegate gets no notification.
		/// </summary>
		public static async Task GenerateSongFile(Composition aComposition, VisualElement aDelegate)
		{
			var audioGenerator = new AudioCompositionSongGenerator(aComposition);
			await audioGenerator.runAsync();

			if (aDelegate is PlaylistDetailPage)
			{
				(aDelegate as PlaylistDetailPage).OnSongGenerationComplete();
			}
			else if (aDelegate is MiniPlayer)
			{
				(aDelegate as MiniPlayer).OnSongGenerationComplete();
			}
			else if (aDelegate is ComposerPage)
			{
				(aDelegate as ComposerPage).OnSongGenerationComplete();
			}
		}

		private async Task runAsync()
		{
			buffers = new Buffers();

			int dataSize = getDataSize();
			loadHeader(dataSize);

			//Set up file streams
			string songFileName = Config.GetSongFilePath(composition.identifier);

			FileStream outputStream = new FileStream(songFileName, FileMode.Create);

			//Write header data first
			await outputStream.WriteAsync(buffers.header, 0, HEADER_SIZE);

			int numLoops = getLastInstrumentLoopIndex() + 1;

			for (int i = 0; i <= numLoops; i++)
			{
				// applySample accumulates with +=, so the previous loop's mix must be cleared
				// first.
				Array.Clear(buffers.samples, 0, buffers.samples.Length);

				//Apply instruments
				await applyInstruments(i);

				//Apply record
				await applyRecord(i);

				int offset = i * LOOP_SIZE_16;
				// Example: a 2,000,000-byte recording with one instrument loop gives dataSize
				// 2,000,000; i=0 writes 1,472,554 bytes, i=1 writes 527,446, and i=2 gets a
				// negative count and writes nothing.
				int requestedBytes = (offset + LOOP_SIZE_16 <= dataSize) ? LOOP_SIZE_16 : dataSize - offset;

				if (requestedBytes > 0)
				{
					//convert to 16bit array
					convertSamples();

					await outputStream.WriteAsync(buffers.buffer16, 0, requestedBytes);
				}
			}

			outputStream.Close();
		}

		/// <summary>
		/// Tracks too short for this index and empty (null) loop slots add nothing.
		/// </summary>
		private async Task applyInstruments(int loopIndex)
		{
			foreach (Track track in instrumentTracks)
			{
				if (loopIndex < track.loops.Length)
				{
					Loop loop = track.loops[loopIndex];

					if (loop != null)
					{
						await applyInstrument(loop);
					}
				}
			}
		}

		/// <summary>
		/// Reads the loop file two bytes at a time, builds a signed 16-bit value from each pair and
		/// adds it at index position/2; position wraps at LOOP_SIZE_16, so data past one loop folds
		/// back onto its start.
		/// </summary>
		private async Task applyInstrument(Loop loop)
		{
			// Calculate byte rect for this loop instance
			long size;
			long position = 0;
			string file = Config.GetLoopFilePath(loop.track.instrument.identifier, loop.value);

			if (File.Exists(file))
			{
				size = new FileInfo(file).Length;

				Stream fileInputStream = new FileStream(file, FileMode.Open);

				int bytesRead = 0, sample;
				ushort[] buffer = new ushort[1];

				byte[] buff = new byte[fileInputStream.Length];
				while ((sample = await fileInputStream.ReadAsync(buff, bytesRead, 2)) > 0)
				{
					bytesRead += sample;
					// Little-endian pair: the low byte comes first, the high byte second.
					buffer[0] = (ushort)((buff[bytesRead - 2] & 0xff) | ((buff[bytesRead - 1] << 8) & 0xff00));
					applySample((int)(position >> 1), (short)buffer[0]);
					position += 2;
					if (position >= LOOP_SIZE_16)
					{
						position = 0;
					}
				}
				fileInputStream.Close();
			}
		}

		/// <summary>
		/// Reads at most one loop's worth of bytes from the start of the recording, then adds those
		/// same samples once for each non-null loop of each track whose length exceeds loopIndex.
		/// </summary>
		private async Task applyRecord(int loopIndex)
		{
			String file = Config.GetRecordingFilePath(composition.identifier);
			int size;

			if (File.Exists(file))
			{
				FileStream input = new FileStream(file, FileMode.Open);
				size = (int)input.Length;

				byte[] buffer = new byte[buffers.buffer16.Length];
				int bytesRead = await input.ReadAsync(buffer, 0, buffer.Length);
				input.Close();

				foreach (Track track in instrumentTracks)
				{
					if (loopIndex < track.loops.Length)
					{
						foreach (Loop loop in track.loops)
						{
							if (loop != null)
							{
								long position = 0;

								for (int b = 0; b + 1 < bytesRead; b += 2)
								{
									short v = (short)(buffer[b] | buffer[b + 1] << 8);
									// The recording is mixed with a 12.5x boost; a raw value of
									// 3000 gives 12.5*3000/32768 ≈ 1.14, which applySample clamps
									// to 1.
									applySample((int)(position >> 1), v, 12.5f);

									position += 2;
									if (position >= LOOP_SIZE_16)
									{
										position = 0;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Normalises by 32768 and applies the boost, then adds and clamps to [-1, 1]; two values
		/// of 20000 give about 0.61 + 0.61 = 1.22, stored as 1.
		/// </summary>
		private void applySample(int index, int sample, float boost = 1)
		{
			buffers.samples[index] += boost * sample / 32768f;
			if (buffers.samples[index] > 1)
			{
				buffers.samples[index] = 1;
			}
			if (buffers.samples[index] < -1)
			{
				buffers.samples[index] = -1;
			}
		}

		/// <summary>
		/// Converts the whole buffer every time, writing the low byte then the high byte; runAsync
		/// writes only requestedBytes of it.
		/// </summary>
		private void convertSamples()
		{
			int i = 0, sample;
			while (i < buffers.buffer16.Length)
			{
				sample = Convert.ToInt16(buffers.samples[i / 2] * MAX_AMPLITUDE);
				buffers.buffer16[i++] = (byte)sample;
				buffers.buffer16[i++] = (byte)(sample >> 8);
			}
		}

		private void loadHeader(int dataSize)
		{
			// Load header data
			int total = dataSize + HEADER_SIZE;

			// BinaryWriter writes little-endian, and each ASCII tag is one byte, so the fields
			// land exactly at the commented offsets inside the fixed 44-byte array.
			using (BinaryWriter writer = new BinaryWriter(new MemoryStream(buffers.header)))
			{
				writer.Write("RIFF".ToCharArray());	//0: File type identifier
				writer.Write((uint)total - 8);			//4: Total file size - 8 bytes
				writer.Write("WAVE".ToCharArray());	//8: "WAVE"
				
				writer.Write("fmt ".ToCharArray());	//12: "fmt " (including trailing space)
				writer.Write(16u);						//16: SubChunk1Size (should be 16)
				writer.Write((ushort)1);				//20: AudioFormat (PCM=1)
				writer.Write((ushort)2);				//22: NumChannels
				writer.Write(44100u);					//24: SampleRate
				// 44100 * 16 * 2 / 8 = 176400 bytes per second.
				writer.Write((uint)(SAMPLE_RATE * BIT_RATE_16 * 2 / 8));	//28: ByteRate
				writer.Write((ushort)BLOCK_ALIGN_16);			//32: BlockAlign
				writer.Write((ushort)BIT_RATE_16);				//34: BitsPerSample
				
				writer.Write("data".ToCharArray());	//36: "data"
				writer.Write((uint)dataSize);			//40: Data size
			}
		}

		/// <summary>
		/// The longer of the recording and the instrument loops' span; with no instrument loops the
		/// span is still one loop, because the last index defaults to 0.
		/// </summary>
		private int getDataSize()
		{
			return Math.Max(recordFileLength, (LOOP_SIZE_16 * (getLastInstrumentLoopIndex() + 1)));
		}

		private int getLastInstrumentLoopIndex()
		{
			int index = 0;
			foreach (Track track in instrumentTracks)
			{
				index = Math.Max(index, getLastLoopIndex(track));
			}
			return index;
		}

		/// <summary>
		/// Scans backwards for the last non-null slot; a null, empty or all-null array also returns
		/// 0, the same result as a track with a loop only at index 0.
		/// </summary>
		private int getLastLoopIndex(Track track)
		{
			if (track.loops != null && track.loops.Length > 0)
			{
				for (int i = track.loops.Length - 1; i >= 0; i--)
				{
					if (track.loops[i] != null)
					{
						return i;
					}
				}
			}

			return 0;
		}
	}
}
