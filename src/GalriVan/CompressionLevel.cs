namespace GalriVan
{
    /// <summary>
    /// How hard an entry is deflated; NoCompression goes with the Stored method.
    /// </summary>
    public enum CompressionLevel
    {
        NoCompression,
        Normal
    }
}
