// Stand-in for the BASS_FX add-on (Un4seen.Bass.AddOn.Fx): a tempo stream that passes its source's data through unchanged.
using Un4seen.Bass;

namespace Un4seen.Bass.AddOn.Fx
{
	public static class BassFx
	{
		public static int BASS_FX_TempoCreate(int channel, BASSFlag flags)
		{
			lock (Bass.sync)
			{
				BassChannel source = Bass.FindChannel(channel);
				if (source == null)
					return 0;
				BassChannel tempo = new BassChannel();
				tempo.FileName = source.FileName;
				tempo.Flags = flags;
				tempo.Rate = source.Rate;
				tempo.Channels = source.Channels;
				tempo.BytesPerSample = source.BytesPerSample;
				tempo.Data = source.Data;
				tempo.Length = source.Length;
				tempo.Position = source.Position;
				tempo.Source = channel;
				// Unlike BASS_FX, tempo settings never alter the data.
				return Bass.AddChannel(tempo);
			}
		}
	}
}
