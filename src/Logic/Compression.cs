/*
 * Converts text to and from a Base64 string holding a 4-byte length prefix followed by GZip data.
 * CompressString encodes the text as UTF-8, gzips it and prepends the UTF-8 byte count.
 * DecompressString reads that count back to size its output buffer before inflating. Both methods
 * must agree on this layout, so a string from any other encoder will not decode.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Cysaria.Tasman.Api.Logic
{
    public static class Compression
    {
        /// <summary>
        /// Komprimiert die übergebene Zeichenkette und gibt sie base64enkodiert zurück.
        /// </summary>
        /// <param name="text">Zeichenkette, die komprimiert werden soll</param>
        /// <returns>Komprimierter Text</returns>
        public static string CompressString(string text)
        {
            var textBytes = Encoding.UTF8.GetBytes(text);
            var stream = new MemoryStream();
            // The stream is left open because it is still read after the GZip writer is disposed.
            // Disposing the writer flushes the GZip trailer into it.
            using (var zipStream = new GZipStream(stream, CompressionMode.Compress, true))
            {
                zipStream.Write(textBytes, 0, textBytes.Length);
            }
            // Writing left the position at the end, so it is rewound before the compressed bytes
            // are read out.
            stream.Position = 0;
            byte[] compressedData = new byte[stream.Length];
            stream.Read(compressedData, 0, compressedData.Length);
            byte[] gzBuffer = new byte[compressedData.Length + 4];
            Buffer.BlockCopy(compressedData, 0, gzBuffer, 4, compressedData.Length);
            // The first four bytes hold the uncompressed UTF-8 length, not the compressed length,
            // in the machine's native byte order.
            Buffer.BlockCopy(BitConverter.GetBytes(textBytes.Length), 0, gzBuffer, 0, 4);
            return Convert.ToBase64String(gzBuffer);
        }

        /// <summary>
        /// Dekomprimiert die übergebene Zeichenkette ein und gibt den Text zurück.
        /// </summary>
        /// <param name="compressedText">Text, der dekomprimiert werden soll</param>
        /// <returns>Dekomprimierter Text</returns>
        public static string DecompressString(string compressedText)
        {
            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (MemoryStream memStream = new MemoryStream())
            {
                // The prefix decides the output size, so a wrong prefix truncates the text or
                // leaves trailing zero bytes.
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                memStream.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                memStream.Position = 0;
                using (GZipStream gzip = new GZipStream(memStream, CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than asked, so the loop continues until the
                    // buffer is full or the stream returns 0.
                    while (offset < buffer.Length && (read = gzip.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }
    }
}
