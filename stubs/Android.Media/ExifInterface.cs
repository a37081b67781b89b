// Stand-in for Android.Media.ExifInterface (Xamarin.Android): reads the Orientation tag from a JPEG file's Exif block.
using System.Collections.Generic;
using System.IO;

namespace Android.Media
{
	public class ExifInterface : Java.Lang.Object
	{
		private static readonly Dictionary<string, int> tagNumbers = new Dictionary<string, int> { { "Orientation", 0x0112 } };

		private readonly Dictionary<int, int> values = new Dictionary<int, int>();

		public ExifInterface(string filename)
		{
			byte[] data = File.ReadAllBytes(filename);
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
			{
				return;
			}
			int segment = 2;
			while (segment + 4 <= data.Length && data[segment] == 0xFF)
			{
				int marker = data[segment + 1];
				if (marker == 0xD9 || marker == 0xDA)
				{
					break;
				}
				int length = (data[segment + 2] << 8) | data[segment + 3];
				if (marker == 0xE1 && length >= 8 && segment + 2 + length <= data.Length && System.Text.Encoding.ASCII.GetString(data, segment + 4, 6) == "Exif\0\0")
				{
					ReadTiff(data, segment + 10, length - 8);
					break;
				}
				segment += 2 + length;
			}
		}

		public int GetAttributeInt(string tag, int defaultValue)
		{
			if (tagNumbers.TryGetValue(tag, out int number) && values.TryGetValue(number, out int value))
			{
				return value;
			}
			return defaultValue;
		}

		private void ReadTiff(byte[] data, int start, int length)
		{
			if (length < 8)
			{
				return;
			}
			bool little = data[start] == (byte)'I' && data[start + 1] == (byte)'I';
			bool big = data[start] == (byte)'M' && data[start + 1] == (byte)'M';
			if (!little && !big)
			{
				return;
			}
			long ifd = ReadUInt32(data, start + 4, little);
			if (ifd + 2 > length)
			{
				return;
			}
			int count = ReadUInt16(data, start + (int)ifd, little);
			for (int i = 0; i < count; i++)
			{
				int entry = start + (int)ifd + 2 + i * 12;
				if (entry + 12 > start + length)
				{
					return;
				}
				int tag = ReadUInt16(data, entry, little);
				int type = ReadUInt16(data, entry + 2, little);
				long components = ReadUInt32(data, entry + 4, little);
				if (components != 1)
				{
					continue;
				}
				if (type == 3)
				{
					values[tag] = ReadUInt16(data, entry + 8, little);
				}
				else if (type == 4)
				{
					values[tag] = (int)ReadUInt32(data, entry + 8, little);
				}
			}
		}

		private static int ReadUInt16(byte[] data, int offset, bool little)
		{
			return little ? data[offset] | (data[offset + 1] << 8) : (data[offset] << 8) | data[offset + 1];
		}

		private static long ReadUInt32(byte[] data, int offset, bool little)
		{
			return little
				? (long)ReadUInt16(data, offset, true) | ((long)ReadUInt16(data, offset + 2, true) << 16)
				: ((long)ReadUInt16(data, offset, false) << 16) | (long)ReadUInt16(data, offset + 2, false);
		}
	}
}
