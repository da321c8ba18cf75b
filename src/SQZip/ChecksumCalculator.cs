using System;

namespace SQZip
{
    /// <summary>
    /// CRC-32 (the zip polynomial) of a byte array; seed is the running value of an earlier call,
    /// 0 to start.
    /// </summary>
    public static class ChecksumCalculator
    {
        private static readonly uint[] Table = BuildTable();

        private static uint[] BuildTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        public static uint Compute(byte[] data, uint seed)
        {
            uint crc = ~seed;
            foreach (byte b in data)
                crc = Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return ~crc;
        }
    }
}
