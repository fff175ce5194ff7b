/*
 * Reads whole streams or fixed-size blocks from them as bytes or text, and copies one stream into
 * another. Each public method first checks CanRead or CanWrite and throws
 * InvalidOperationException when the stream lacks that capability.
 */
using System;
using System.IO;

namespace VVM
{
	public static class StreamHelper
	{
		private static void CheckRead(Stream stream)
		{
			if (!stream.CanRead)
			{
				throw new InvalidOperationException("unable to read stream");
			}
		}

		private static void CheckWrite(Stream stream)
		{
			if (!stream.CanWrite)
			{
				throw new InvalidOperationException("unable to write to stream");
			}
		}

		public static byte[] Read(Stream stream, int length)
		{
			CheckRead(stream);

			byte[] buffer = new byte[length];
			stream.Read(buffer, 0, length);
			return buffer;
		}

		public static byte[] Read(Stream stream)
		{
			return ReadPlumbing(stream);
		}

		private static byte[] ReadPlumbing(Stream stream)
		{
			CheckRead(stream);

			bool canSeek = stream.CanSeek;
			// A seekable stream sizes the buffer to its Length, and an empty one reads nothing and
			// returns an empty array. Other streams start with 32768 bytes and grow as needed.
			int length = canSeek ? (int)stream.Length : 32768;
			byte[] buffer = new byte[length];
			int position = 0;

			int bytesRead;
			while ((bytesRead = stream.Read(buffer, position, buffer.Length - position)) > 0)
			{
				position += bytesRead;
				// When the buffer is exactly full, one byte is probed. End of stream returns the
				// full buffer as it is; otherwise the buffer doubles and the probed byte is kept.
				// A 40000-byte unseekable stream fills 32768 bytes, grows to 65536 and is trimmed
				// to 40000 at the end.
				if (position == buffer.Length)
				{
					int b = stream.ReadByte();
					if (b == -1)
					{
						return buffer;
					}

					byte[] newBuffer = new byte[buffer.Length * 2];
					Array.Copy(buffer, newBuffer, buffer.Length);
					newBuffer[position] = (byte)b;
					buffer = newBuffer;
					position++;
				}
			}

			byte[] readBuffer = new byte[position];
			Array.Copy(buffer, readBuffer, position);
			return readBuffer;
		}

		public static string ReadText(Stream stream)
		{
			CheckRead(stream);
			string text = string.Empty;
			// Disposing the reader also closes the caller's stream, so the stream cannot be read
			// again afterwards.
			using (StreamReader sr = new StreamReader(stream))
			{
				text = sr.ReadToEnd();
			}
			return text;
		}

		public static string ReadText(Stream stream, int length)
		{
			CheckRead(stream);
			string text = string.Empty;
			using (StreamReader sr = new StreamReader(stream))
			{
				char[] buffer = new char[length];
				sr.Read(buffer, 0, length);
				text = new string(buffer);
			}
			return text;
		}

		public static void Pipe(Stream source, Stream target)
		{
			CheckRead(source);
			CheckWrite(target);

			byte[] buffer = ReadPlumbing(source);
			target.Write(buffer, 0, buffer.Length);
		}
	}
}
