/*
 * Write-only Stream that passes every write to a DeflateCompressor wrapped around the output
 * stream; reading, seeking, Length and Position all throw NotSupportedException. Flush does
 * nothing here, and the compressor is only closed from Close, which Dispose also calls.
 */
using System;
using System.IO;

namespace GalriVan
{
    public class DeflateWriteStream : Stream
    {
        private DeflateCompressor compressor;

        public DeflateWriteStream(CompressionLevel level, Stream output)
        {
            compressor = new DeflateCompressor(output, true, level, false);
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Close()
        {
            // The compressor is closed before the base stream so it can finish writing to the
            // output.
            compressor.Close();
            base.Close();
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            compressor.Write(buffer, offset, count, false);
        }
    }
}
