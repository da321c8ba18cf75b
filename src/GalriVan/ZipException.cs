using System;

namespace GalriVan
{
    /// <summary>
    /// A zip archive that cannot be read: wrong format, damaged data or a missing part.
    /// </summary>
    public class ZipException : Exception
    {
        public ZipException(string message)
            : base(message)
        {
        }
    }
}
