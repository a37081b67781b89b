// Stand-in for Android.Media.MediaCodec (Xamarin.Android): an "encoder" with no codec; each queued input buffer comes back unchanged, in output buffers of at most one AAC frame's input (1024 stereo 16-bit samples), so an ADTS frame length fits; like an AAC encoder's lookahead, the last frame queued comes out only after the next one or the end of stream.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Java.Nio;

namespace Android.Media
{
	public class MediaCodec : Java.Lang.Object
	{
		/// <summary>
		/// Two input and two output buffers of 8192 bytes each, where a real codec chooses its own
		/// count and size.
		/// </summary>
		private const int BufferCount = 2;
		private const int BufferCapacity = 8192;
		private const int FrameBytes = 4096;

		public class BufferInfo : Java.Lang.Object
		{
			public int Offset;
			public int Size;
			public long PresentationTimeUs;
			public MediaCodecBufferFlags Flags;
		}

		private struct QueuedInput
		{
			public int Index;
			public int Offset;
			public int Size;
			public long PresentationTimeUs;
			public bool Last;
			public bool EndOfStream;
		}

		private readonly object stateLock = new object();
		private readonly ByteBuffer[] inputBuffers = new ByteBuffer[BufferCount];
		private readonly ByteBuffer[] outputBuffers = new ByteBuffer[BufferCount];
		private readonly bool[] inputFree = new bool[BufferCount];
		private readonly bool[] outputFree = new bool[BufferCount];
		private readonly int[] outputSizes = new int[BufferCount];
		private readonly long[] outputTimes = new long[BufferCount];
		private readonly MediaCodecBufferFlags[] outputFlags = new MediaCodecBufferFlags[BufferCount];
		private readonly Queue<int> pendingOutputs = new Queue<int>();
		private readonly Queue<QueuedInput> waitingInputs = new Queue<QueuedInput>();
		private bool started;

		private MediaCodec()
		{
			for (int i = 0; i < BufferCount; i++)
			{
				inputBuffers[i] = ByteBuffer.Allocate(BufferCapacity);
				outputBuffers[i] = ByteBuffer.Allocate(BufferCapacity);
			}
			FreeAll();
		}

		public MediaFormat OutputFormat { get; private set; }

		public static MediaCodec CreateEncoderByType(string type)
		{
			// Any type gives this pass-through codec, where Android throws when no encoder handles
			// the type.
			return new MediaCodec();
		}

		public void Configure(MediaFormat format, object surface, object crypto, MediaCodecConfigFlags flags)
		{
			// Only the format is kept, and it becomes OutputFormat unchanged; surface, crypto and
			// flags are ignored, where Android's output format comes from the encoder.
			OutputFormat = format;
		}

		public void Start()
		{
			lock (stateLock)
			{
				started = true;
			}
		}

		public void Stop()
		{
			lock (stateLock)
			{
				started = false;
				FreeAll();
				Monitor.PulseAll(stateLock);
			}
		}

		public void Release()
		{
			Stop();
		}

		public ByteBuffer[] GetInputBuffers()
		{
			return inputBuffers;
		}

		public ByteBuffer[] GetOutputBuffers()
		{
			return outputBuffers;
		}

		public int DequeueInputBuffer(long timeoutUs)
		{
			lock (stateLock)
			{
				Stopwatch waited = Stopwatch.StartNew();
				while (true)
				{
					CheckStarted();
					int index = Array.IndexOf(inputFree, true);
					if (index >= 0)
					{
						inputFree[index] = false;
						return index;
					}
					if (timeoutUs < 0)
					{
						Monitor.Wait(stateLock);
						continue;
					}
					long left = timeoutUs / 1000 - waited.ElapsedMilliseconds;
					if (left <= 0)
					{
						return (int)MediaCodecInfoState.TryAgainLater;
					}
					Monitor.Wait(stateLock, (int)Math.Min(left, int.MaxValue));
				}
			}
		}

		public void QueueInputBuffer(int index, int offset, int size, long presentationTimeUs, MediaCodecBufferFlags flags)
		{
			lock (stateLock)
			{
				CheckStarted();
				if (index < 0 || index >= BufferCount || inputFree[index])
				{
					throw new InvalidOperationException("input buffer " + index + " is not dequeued");
				}
				if (offset < 0 || size < 0 || offset + size > BufferCapacity)
				{
					throw new ArgumentOutOfRangeException(nameof(size));
				}
				for (int done = 0; done == 0 || done < size; done += FrameBytes)
				{
					waitingInputs.Enqueue(new QueuedInput { Index = index, Offset = offset + done, Size = Math.Min(FrameBytes, size - done), PresentationTimeUs = presentationTimeUs, Last = done + FrameBytes >= size, EndOfStream = (flags & MediaCodecBufferFlags.EndOfStream) != 0 });
				}
				Pass();
			}
		}

		public int DequeueOutputBuffer(BufferInfo info, long timeoutUs)
		{
			lock (stateLock)
			{
				CheckStarted();
				// The timeout is ignored: with nothing pending this gives TryAgainLater at once,
				// where Android waits up to timeoutUs; OutputFormatChanged and
				// OutputBuffersChanged are never returned.
				if (pendingOutputs.Count == 0)
				{
					return (int)MediaCodecInfoState.TryAgainLater;
				}
				int index = pendingOutputs.Dequeue();
				info.Offset = 0;
				info.Size = outputSizes[index];
				info.PresentationTimeUs = outputTimes[index];
				info.Flags = outputFlags[index];
				return index;
			}
		}

		public void ReleaseOutputBuffer(int index, bool render)
		{
			lock (stateLock)
			{
				CheckStarted();
				if (index < 0 || index >= BufferCount || outputFree[index] || pendingOutputs.Contains(index))
				{
					throw new InvalidOperationException("output buffer " + index + " is not dequeued");
				}
				outputFree[index] = true;
				Pass();
			}
		}

		private void Pass()
		{
			while (waitingInputs.Count > (waitingInputs.Any(i => i.EndOfStream) ? 0 : 1))
			{
				int output = Array.IndexOf(outputFree, true);
				if (output < 0)
				{
					break;
				}
				QueuedInput input = waitingInputs.Dequeue();
				ByteBuffer target = outputBuffers[output];
				target.Clear();
				Array.Copy(inputBuffers[input.Index].Backing, input.Offset, target.Backing, 0, input.Size);
				target.Limit(input.Size);
				outputFree[output] = false;
				outputSizes[output] = input.Size;
				outputTimes[output] = input.PresentationTimeUs;
				outputFlags[output] = input.EndOfStream && input.Last ? MediaCodecBufferFlags.EndOfStream : 0;
				pendingOutputs.Enqueue(output);
				inputFree[input.Index] |= input.Last;
			}
			Monitor.PulseAll(stateLock);
		}

		private void FreeAll()
		{
			for (int i = 0; i < BufferCount; i++)
			{
				inputFree[i] = true;
				outputFree[i] = true;
			}
			pendingOutputs.Clear();
			waitingInputs.Clear();
		}

		private void CheckStarted()
		{
			if (!started)
			{
				throw new InvalidOperationException("codec is not started");
			}
		}
	}
}
