namespace SQZip
{
    /// <summary>
    /// CRC-32 (the zip polynomial) of a byte array; seed is the running value of an earlier call,
    /// 0 to start.
    /// </summary>
    public static class ChecksumCalculator
    {
        public static uint Compute(byte[] data, uint seed) => GalriVan.Crc32Calculator.ComputeCrc(data, 0, data.Length, seed);
    }
}
