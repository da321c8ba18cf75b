using System.IO;
using System.IO.Compression;

namespace GalriVan
{
    /// <summary>
    /// Raw deflate (no zlib header) reader over the framework's DeflateStream.
    /// </summary>
    public class DeflateInputStream : DeflateStream
    {
        public DeflateInputStream(Stream input, bool leaveOpen)
            : base(input, CompressionMode.Decompress, leaveOpen)
        {
        }

        /// <summary>
        /// Reads until count bytes are in the buffer or the data ends; returns the number read.
        /// </summary>
        public int ReadBlock(byte[] buffer, int offset, int count)
        {
            int done = 0;
            while (done < count)
            {
                int read = Read(buffer, offset + done, count - done);
                if (read <= 0)
                    break;
                done += read;
            }
            return done;
        }
    }
}
