// Stand-in for the BASSenc add-on (Un4seen.Bass.AddOn.Enc): writes the raw bytes pulled from a channel to a file.
using System;
using System.IO;
using Un4seen.Bass;

namespace Un4seen.Bass.AddOn.Enc
{
	[Flags]
	public enum BASSEncode
	{
		BASS_ENCODE_DEFAULT = 0,
		BASS_ENCODE_AUTOFREE = 0x40000
	}

	public delegate void ENCODEPROC(int handle, int channel, IntPtr buffer, int length, IntPtr user);

	public static class BassEnc
	{
		public static int BASS_Encode_Start(int handle, string cmdline, BASSEncode flags, ENCODEPROC proc, IntPtr user)
		{
			lock (Bass.sync)
			{
				BassChannel channel = Bass.FindChannel(handle);
				if (channel == null || string.IsNullOrEmpty(cmdline))
					return 0;
				Bass.CloseEncoder(channel);
				try
				{
					// cmdline is opened as the output file for raw data, not run as an encoder
					// command as BASSenc does.
					channel.Encoder = new FileStream(cmdline, FileMode.Create, FileAccess.Write);
				}
				catch (IOException)
				{
					return 0;
				}
				catch (UnauthorizedAccessException)
				{
					return 0;
				}
				channel.EncoderHandle = Bass.NewHandle();
				if (channel.AtEnd)
					Bass.CloseEncoder(channel);
				return channel.EncoderHandle;
			}
		}

		public static BASSActive BASS_Encode_IsActive(int handle)
		{
			lock (Bass.sync)
			{
				BassChannel channel = Bass.FindChannel(handle) ?? Bass.FindChannelByEncoder(handle);
				if (channel == null || channel.Encoder == null)
					return BASSActive.BASS_ACTIVE_STOPPED;
				return BASSActive.BASS_ACTIVE_PLAYING;
			}
		}
	}
}
