using System.IO;

namespace GalriVan
{
    /// <summary>
    /// A part of an archive stream (an entry's compressed data) that is read only when asked for.
    /// </summary>
    public class StreamWindow
    {
        private readonly Stream mSource;
        private readonly long mPosition;
        public long CompressedSize;

        public StreamWindow(Stream source, long length, long position)
        {
            mSource = source;
            CompressedSize = length;
            mPosition = position;
        }

        /// <summary>
        /// Copies the window's bytes out of the archive stream into a stream of their own.
        /// </summary>
        public Stream DataStream
        {
            get
            {
                byte[] data = new byte[CompressedSize];
                mSource.Position = mPosition;
                int done = 0;
                while (done < data.Length)
                {
                    int read = mSource.Read(data, done, data.Length - done);
                    if (read <= 0)
                        throw new ZipException("End of file reached - wrong file format or file is corrupt.");
                    done += read;
                }
                return new MemoryStream(data);
            }
        }
    }
}
