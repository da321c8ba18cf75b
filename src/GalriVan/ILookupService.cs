namespace GalriVan
{
    /// <summary>
    /// Lookup service attached to a report definition.
    /// </summary>
    public interface ILookupService
    {
    }
}
