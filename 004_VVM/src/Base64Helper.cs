/*
 * Converts text to and from Base64 using the platform's default encoding. ToBase64 turns the
 * string into bytes and then into Base64, and FromBase64 reverses both steps, reading the decoded
 * bytes back through a StreamReader.
 */
using System;
using System.IO;
using System.Text;

namespace VVM
{
	public static class Base64Helper
	{
		public static byte[] AsBytes(string value, Encoding enc)
		{
			return enc.GetBytes(value);
		}

		public static string AsText(byte[] value, Encoding enc)
		{
			string retVal = string.Empty;
			// Null or empty bytes return an empty string before any stream is created.
			if (value == null || value.Length == 0)
			{
				return string.Empty;
			}

			using (MemoryStream ms = new MemoryStream(value))
			{
				using (StreamReader sr = new StreamReader(ms, enc))
				{
					retVal = sr.ReadToEnd();
				}
			}
			return retVal;
		}

		public static string ToBase64(string value)
		{
			byte[] buffer = AsBytes(value, Encoding.Default);
			return Convert.ToBase64String(buffer);
		}

		public static string FromBase64(string value)
		{
			return AsText(Convert.FromBase64String(value), Encoding.Default);
		}
	}
}
