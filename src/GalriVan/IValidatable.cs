namespace GalriVan
{
    /// <summary>An object that can tell whether it holds anything worth keeping.</summary>
    public interface IValidatable
    {
        bool IsValid();
    }
}
