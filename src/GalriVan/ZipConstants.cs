/*
 * Fixed ZIP format values: record signatures, version-needed numbers with the ZIP64 variant, flag
 * bits and buffer sizes. The private constructor prevents instances.
 */
using System;

namespace GalriVan
{
    /// <summary>
    /// Marked non-CLS-compliant because the public uint Zip64Marker is not a CLS type.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class ZipConstants
    {
        public const int LocalFileHeaderSignature = 0x04034b50;
        public const int SignatureSize = 4;
        public const int BufferSize = 4096;
        public const short VersionNeededToExtract = 20;
        public const short Zip64VersionNeeded = 45;
        public const int CompressionFlagMaximum = 2;
        public const int CompressionFlagFastest = 4;
        public const int CentralDirectorySignature = 0x02014b50;
        public const int EndOfCentralDirectorySignature = 0x06054b50;
        public const uint Zip64Marker = 0xFFFFFFFF;
        public const int ExtraFieldHeaderSize = 12;
        public const int ZipHeaderBlockSize = 80;

        private ZipConstants()
        {
        }
    }
}
