namespace GalriVan
{
    /// <summary>
    /// Source of a report definition's configuration; HasConfig is true when it holds one.
    /// </summary>
    public interface IConfigurationSource
    {
        bool HasConfig { get; }
    }
}
