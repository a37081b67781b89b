/*
 * Records stereo 16-bit microphone audio on a background task into a WAV file at a path derived
 * from the id, then notifies the track deck on the main thread. Prepare must run before each
 * Record, because RecordAsync releases the recorder when it finishes. Stop only sets a flag that
 * the loop checks between reads, so the take ends asynchronously. The header is written first with
 * length 0 and rewritten with the real byte count after the loop.
 */
using System;
using System.Text;
using MusicMaker.Abstractions;
using MusicMaker.Droid;
using Xamarin.Forms;
using Android.Media;
using System.IO;
using System.Threading.Tasks;

namespace MusicMaker.Abstractions
{
	public class AudioRecorder
	{
		private const int BYTES_PER_SECOND = 176400; // 44100 * 2 * 2
		/// <summary>
		/// Caps a take at about 66.4 seconds (11712960 / 176400); it is checked before each read,
		/// so a file can pass it by up to one buffer.
		/// </summary>
		private const int MAX_RECORDING_SIZE = 11712960;

		private string audioFilePath;

		private AudioRecord recorder;
		private byte[] buffer;

		private bool isRecording;
		/// <summary>
		/// Volatile because Stop writes it from the caller's thread while the background loop reads
		/// it.
		/// </summary>
		private volatile bool isStopping;

		private int bytesRecorded;

		InstrumentTrackDeck trackDeck;

		public AudioRecorder(string aId, InstrumentTrackDeck aTrackDeck)
		{
			audioFilePath = Config.GetRecordingFilePath(aId);

			trackDeck = aTrackDeck;
		}
		public void Prepare()
		{
			if (recorder != null)
			{
				recorder.Release();
			}
			// The buffer is sized to the device minimum, so each read returns at most this many
			// bytes.
			buffer = new byte[AudioRecord.GetMinBufferSize(SongProcessor.SAMPLE_RATE, ChannelIn.Stereo, Android.Media.Encoding.Pcm16bit)];
			recorder = new AudioRecord(Android.Media.AudioSource.Mic, SongProcessor.SAMPLE_RATE, ChannelIn.Stereo, Android.Media.Encoding.Pcm16bit, buffer.Length);
		}

		public void Record()
		{
			isStopping = false;
			Task.Run(() => RecordAsync());
		}

		private async Task RecordAsync()
		{
			using (var fileOut = new FileStream(audioFilePath, FileMode.Create, FileAccess.ReadWrite))
			{
				await fileOut.WriteAsync(WAVE.GetHeader(0), 0, WAVE.HEADER_LEN);
				recorder.StartRecording();

				bytesRecorded = 0;

				isRecording = true;

				while (!isStopping && bytesRecorded < MAX_RECORDING_SIZE)
				{
					var bytesRead = await recorder.ReadAsync(buffer, 0, buffer.Length);
					// A negative count is an AudioRecord error code; the loop ends but the header
					// and notification still happen.
					if (bytesRead < 0)
					{
						break;
					}

					await fileOut.WriteAsync(buffer, 0, bytesRead);

					bytesRecorded += bytesRead;
				}

				fileOut.Seek(0, SeekOrigin.Begin);
				await fileOut.WriteAsync(WAVE.GetHeader(bytesRecorded), 0, WAVE.HEADER_LEN);

				isRecording = false;

				recorder.Stop();
				recorder.Release();

				Device.BeginInvokeOnMainThread(() => trackDeck.OnTrackFinishedRecording());
			}
		}

		public void Stop()
		{
			isStopping = true;
		}

		public float Duration()
		{
			// Counts bytes so far, e.g. 352800 bytes gives 2.0 seconds; it is 0 until the first
			// read.
			return bytesRecorded / (float)BYTES_PER_SECOND;
		}

		public bool IsRecording()
		{
			return isRecording;
		}
	}
}
