// Stand-in for the Android.Media enums (Xamarin.Android) used by the speaker, microphone, AAC encoder and Exif callers.
namespace Android.Media
{
	/// <summary>
	/// Each enum holds only some of Android's members, with Android's values.
	/// </summary>
	public enum AudioSource
	{
		Mic = 1
	}

	public enum ChannelIn
	{
		Stereo = 12
	}

	public enum ChannelOut
	{
		Stereo = 12
	}

	public enum Encoding
	{
		Pcm16bit = 2
	}

	public enum Stream
	{
		Music = 3
	}

	public enum AudioTrackMode
	{
		Stream = 1
	}

	public enum PlayState
	{
		Stopped = 1,
		Paused = 2,
		Playing = 3
	}

	public enum MediaCodecProfileType
	{
		Aacobjectlc = 2
	}

	public enum MediaCodecConfigFlags
	{
		Encode = 1
	}

	[System.Flags]
	public enum MediaCodecBufferFlags
	{
		None = 0,
		EndOfStream = 4
	}

	public enum MediaCodecInfoState
	{
		OutputBuffersChanged = -3,
		OutputFormatChanged = -2,
		TryAgainLater = -1
	}

	public enum Orientation
	{
		Normal = 1,
		Rotate180 = 3,
		Rotate90 = 6,
		Rotate270 = 8
	}
}
