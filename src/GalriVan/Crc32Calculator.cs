using System;

namespace GalriVan
{
    /// <summary>
    /// The zip CRC-32 (polynomial 0xEDB88320). The seed is the value returned for the data before,
    /// so a CRC can be run over a stream block by block starting from 0.
    /// </summary>
    [CLSCompliant(false)]
    public static class Crc32Calculator
    {
        private static readonly uint[] Table = CreateTable();

        public static uint ComputeCrc(byte[] buffer, int offset, int count, uint seed)
        {
            uint crc = ~seed;
            for (int i = offset; i < offset + count; i++)
                crc = Table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            return ~crc;
        }

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
