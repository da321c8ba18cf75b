using System;
using System.IO;

namespace GalriVan
{
    public static class StreamUtils
    {
        /// <summary>Reads the stream from its current position to the end.</summary>
        public static byte[] ReadAllBytes(Stream stream, int bufSize)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] buffer = new byte[bufSize];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    ms.Write(buffer, 0, read);
                return ms.ToArray();
            }
        }
        public static byte[] ReadFully(Stream stream, int bufSize) => ReadAllBytes(stream, bufSize);
        public static byte[] ReadAll(Stream stream, int bufSize) => ReadAllBytes(stream, bufSize);
        public static byte[] ReadToEnd(Stream stream, int bufSize) => ReadAllBytes(stream, bufSize);

        /// <summary>
        /// Copies src to dst; a positive length stops the copy after that many bytes. progress, if
        /// set, gets (bytes copied, length) before the first block and after each one.
        /// </summary>
        public static void CopyStream(Stream src, Stream dst, int length, Action<int, int> progress, int bufSize)
        {
            byte[] buffer = new byte[bufSize];
            int copied = 0, read;
            progress?.Invoke(copied, length);
            while ((length <= 0 || copied < length)
                && (read = src.Read(buffer, 0, length > 0 ? Math.Min(bufSize, length - copied) : bufSize)) > 0)
            {
                dst.Write(buffer, 0, read);
                copied += read;
                progress?.Invoke(copied, length);
            }
        }
    }
}
