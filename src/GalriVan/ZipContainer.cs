using System.IO;

namespace GalriVan
{
    /// <summary>
    /// What a ZipEntry needs from the archive holding it: the little-endian field readers, the
    /// archive's path (for overflow files), the entry chosen when it was opened, and the deflater.
    /// </summary>
    public abstract class ZipContainer
    {
        /// <summary>
        /// The entry name asked for when the archive was opened; empty when none was.
        /// </summary>
        public string SelectedFileName { get; protected set; }

        /// <summary>
        /// When no entry is selected, entries keep a window on the archive and read their data
        /// only when it is used.
        /// </summary>
        public bool UseSlices { get; protected set; }

        /// <summary>
        /// The path the archive was read from; overflow files are looked for beside it.
        /// </summary>
        public string InputPath { get; protected set; }

        public static short ReadInt16(Stream stream)
        {
            return (short)ReadUInt16(stream);
        }

        public static ushort ReadUInt16(Stream stream)
        {
            return (ushort)(ReadByte(stream) | (ReadByte(stream) << 8));
        }

        public static int ReadInt32(Stream stream)
        {
            return ReadUInt16(stream) | (ReadUInt16(stream) << 16);
        }

        private static int ReadByte(Stream stream)
        {
            int value = stream.ReadByte();
            if (value < 0)
                throw new ZipException("End of file reached - wrong file format or file is corrupt.");
            return value;
        }

        public virtual Stream CreateCompressionStream(Stream output)
        {
            return new DeflateWriteStream(CompressionLevel.Normal, output);
        }
    }
}
