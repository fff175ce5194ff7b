// Part of the stand-in for the carrier's voicemail web service: reads a message's length from
// its WAV header, makes silent WAVs for mailboxes filled from the command line and joins a
// forward's introduction to the message.
using System;
using System.IO;
using System.Text;

namespace VoiceMailGateway
{
    public static class Wav
    {
        /// <summary>
        /// Whole seconds of audio in the data chunk; 0 for a file that is not a WAV.
        /// </summary>
        public static int Duration(byte[] wav)
        {
            if (wav.Length < 12 || Encoding.ASCII.GetString(wav, 0, 4) != "RIFF" || Encoding.ASCII.GetString(wav, 8, 4) != "WAVE")
            {
                return 0;
            }
            int byteRate = 0;
            int pos = 12;
            while (pos + 8 <= wav.Length)
            {
                string id = Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (size < 0)
                {
                    break;
                }
                if (id == "fmt " && pos + 20 <= wav.Length)
                {
                    byteRate = BitConverter.ToInt32(wav, pos + 16);
                }
                if (id == "data" && byteRate > 0)
                {
                    return (int)Math.Round(Math.Min(size, wav.Length - pos - 8) / (double)byteRate);
                }
                pos += 8 + size + (size & 1);
            }
            return 0;
        }

        /// <summary>
        /// One WAV of the first's sound followed by the second's; null when they are not WAVs of
        /// the same format (the same fmt chunk).
        /// </summary>
        public static byte[] Join(byte[] first, byte[] second)
        {
            byte[] fmt = Chunk(first, "fmt "), data1 = Chunk(first, "data"), data2 = Chunk(second, "data");
            byte[] fmt2 = Chunk(second, "fmt ");
            if (fmt == null || data1 == null || data2 == null || fmt2 == null || Convert.ToBase64String(fmt) != Convert.ToBase64String(fmt2))
            {
                return null;
            }
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(20 + fmt.Length + data1.Length + data2.Length);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(fmt.Length);
            w.Write(fmt);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(data1.Length + data2.Length);
            w.Write(data1);
            w.Write(data2);
            return ms.ToArray();
        }

        /// <summary>
        /// The contents of the WAV's first chunk of that id, or null.
        /// </summary>
        private static byte[] Chunk(byte[] wav, string wanted)
        {
            int pos = 12;
            while (wav.Length >= 12 && Encoding.ASCII.GetString(wav, 0, 4) == "RIFF" && pos + 8 <= wav.Length)
            {
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (size < 0)
                {
                    break;
                }
                if (Encoding.ASCII.GetString(wav, pos, 4) == wanted)
                {
                    byte[] chunk = new byte[Math.Min(size, wav.Length - pos - 8)];
                    Array.Copy(wav, pos + 8, chunk, 0, chunk.Length);
                    return chunk;
                }
                pos += 8 + size + (size & 1);
            }
            return null;
        }

        /// <summary>
        /// A WAV of the given seconds of silence (8 kHz, 16-bit, mono).
        /// </summary>
        public static byte[] Silence(int seconds)
        {
            int length = seconds * 16000;
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + length);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(8000);
            w.Write(16000);
            w.Write((short)2);
            w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(length);
            w.Write(new byte[length]);
            return ms.ToArray();
        }
    }
}
