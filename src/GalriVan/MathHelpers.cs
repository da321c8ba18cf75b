/*
 * Converts a megabyte count to bytes.
 */
namespace GalriVan
{
    public static class MathHelpers
    {
        /// <summary>
        /// The long factors avoid int overflow, so 4096 gives 4294967296.
        /// </summary>
        public static long FromMegabytes(int megabytes) => megabytes * 1024L * 1024L;
    }
}
