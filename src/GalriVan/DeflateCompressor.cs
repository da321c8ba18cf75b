using System.IO;
using System.IO.Compression;

namespace GalriVan
{
    /// <summary>
    /// Raw deflate (no zlib header) writer over the framework's DeflateStream. Its last block
    /// reaches the output on Close.
    /// </summary>
    public class DeflateCompressor
    {
        private readonly DeflateStream mDeflater;
        private readonly bool mSyncFlush;

        public DeflateCompressor(Stream output, bool leaveOpen, CompressionLevel level, bool syncFlush)
        {
            mDeflater = new DeflateStream(output, level == CompressionLevel.NoCompression ?
                System.IO.Compression.CompressionLevel.NoCompression : System.IO.Compression.CompressionLevel.Optimal, leaveOpen);
            mSyncFlush = syncFlush;
        }

        public void Write(byte[] buffer, int offset, int count, bool flush)
        {
            mDeflater.Write(buffer, offset, count);
            if (flush || mSyncFlush)
                mDeflater.Flush();
        }

        public void Close()
        {
            mDeflater.Close();
        }
    }
}
