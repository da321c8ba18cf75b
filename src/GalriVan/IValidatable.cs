namespace GalriVan
{
    /// <summary>
    /// An object that can tell whether it holds anything worth keeping. Remarks answer IsValid()
    /// true when they hold text (CollectionHelper.AreValid reads them so); the quote sheet and its
    /// utility rows answer true when they are blank, as their own IsValid(false)/Validate() do.
    /// </summary>
    public interface IValidatable
    {
        bool IsValid();
    }
}
