// Stand-in for Java.Nio.ByteBuffer (Xamarin.Android): a heap byte buffer with Java's position/limit/capacity rules.
using System;

namespace Java.Nio
{
	public class BufferOverflowException : Exception
	{
	}

	public class BufferUnderflowException : Exception
	{
	}

	public class ByteBuffer : Java.Lang.Object
	{
		private int position;
		private int limit;

		private ByteBuffer(int capacity)
		{
			Backing = new byte[capacity];
			limit = capacity;
		}

		internal byte[] Backing { get; private set; }

		public static ByteBuffer Allocate(int capacity)
		{
			if (capacity < 0)
			{
				throw new ArgumentException("capacity < 0: " + capacity);
			}
			return new ByteBuffer(capacity);
		}

		public int Capacity()
		{
			return Backing.Length;
		}

		public int Position()
		{
			return position;
		}

		public ByteBuffer Position(int newPosition)
		{
			if (newPosition < 0 || newPosition > limit)
			{
				throw new ArgumentException("newPosition > limit: (" + newPosition + " > " + limit + ")");
			}
			position = newPosition;
			return this;
		}

		public ByteBuffer Limit(int newLimit)
		{
			if (newLimit < 0 || newLimit > Backing.Length)
			{
				throw new ArgumentException("newLimit > capacity: (" + newLimit + " > " + Backing.Length + ")");
			}
			limit = newLimit;
			if (position > limit)
			{
				position = limit;
			}
			return this;
		}

		public ByteBuffer Clear()
		{
			position = 0;
			limit = Backing.Length;
			return this;
		}

		public ByteBuffer Put(byte[] src)
		{
			return Put(src, 0, src.Length);
		}

		public ByteBuffer Put(byte[] src, int offset, int length)
		{
			CheckBounds(src.Length, offset, length);
			if (length > limit - position)
			{
				throw new BufferOverflowException();
			}
			Array.Copy(src, offset, Backing, position, length);
			position += length;
			return this;
		}

		public ByteBuffer Get(byte[] dst, int offset, int length)
		{
			CheckBounds(dst.Length, offset, length);
			if (length > limit - position)
			{
				throw new BufferUnderflowException();
			}
			Array.Copy(Backing, position, dst, offset, length);
			position += length;
			return this;
		}

		private static void CheckBounds(int arrayLength, int offset, int length)
		{
			if (offset < 0 || length < 0 || offset > arrayLength - length)
			{
				// Java throws IndexOutOfBoundsException for these bounds; this stub throws .NET's
				// IndexOutOfRangeException instead.
				throw new IndexOutOfRangeException("offset=" + offset + ", length=" + length + ", array length=" + arrayLength);
			}
		}
	}
}
